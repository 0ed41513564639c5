using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrawShape
{
    /// <summary>
    /// 编辑节头后返回给表格
    /// </summary>
    /// <param name="jt">节头</param>
    /// <param name="flag">1：文字已修改</param>
    public delegate void DelToTable(BarDiagram jt, int flag);

    /// <summary>
    /// 节头编辑界面
    /// </summary>
    public class FormJT : Form
    {
        public FormJT(BarDiagram jt, DelToTable del, Point max, Point min)
        {
            throw new NotImplementedException();
        }
    }
}
