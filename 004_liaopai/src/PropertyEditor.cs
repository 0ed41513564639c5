/*
 * Lets the property grid edit a LaPai_String1's text in a modal MTextForm. GetEditStyle asks for a
 * dialog, and EditValue loads the text, font and alignment into the form and returns its txt as
 * the new value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace liaopai
{
    /// <summary>
    /// 文本内容的编辑器：在 MTextForm 里编辑 LaPai_String1 的文字
    /// </summary>
    public class PropertyEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            LaPai_String1 l = (LaPai_String1)context.Instance;
            using (MTextForm f = new MTextForm())
            {
                f.txt = l.Text;
                f.font = l.Font;
                f.stringAlignment = l.StringAlignment;
                f.ShowDialog();
                return f.txt;
            }
        }
    }
}
