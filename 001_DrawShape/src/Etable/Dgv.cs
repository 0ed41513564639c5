/*
 * Helpers for the table screen: an OK-only message box, and reading the first integer found in a
 * piece of text.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Etable
{
    /// <summary>
    /// 表格界面用的方法
    /// </summary>
    public static class Dgv
    {
        /// <summary>
        /// 提示框
        /// </summary>
        public static void ShowOK(string message, string caption, string a3, string a4)
        {
            MessageBox.Show(message, caption, MessageBoxButtons.OK);
        }

        /// <summary>
        /// 文字里的整数，如“45°”得到 45，没有数字时为 0
        /// </summary>
        public static int TextToInt(string text)
        {
            // Takes the first digit run with an optional minus sign, so "-12.5mm" gives -12 and
            // null gives 0; a run too large for int makes int.Parse throw.
            Match m = Regex.Match(text ?? "", @"-?\d+");
            return m.Success ? int.Parse(m.Value) : 0;
        }
    }
}
