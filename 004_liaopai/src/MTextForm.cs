/*
 * Dialog for editing a multi-line text. The caller sets txt, font and stringAlignment before
 * showing it. The Load handler copies them into the text box, and closing copies the box's text
 * back into txt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Renlevik;
namespace liaopai

{
    public class MTextForm : TranslatableForm
    {
        public string txt;
        public Font font;
        public StringAlignment stringAlignment;
        private IContainer components = (IContainer)null;
        private TextBox textBox1;
        public MTextForm()
        {
            this.InitializeComponent();
        }
        private void MTextForm_Load(object sender, EventArgs e)
        {
            this.textBox1.Font = this.font;
            if (this.stringAlignment == StringAlignment.Center)
                this.textBox1.TextAlign = HorizontalAlignment.Center;
            else if (this.stringAlignment == StringAlignment.Far)
                this.textBox1.TextAlign = HorizontalAlignment.Right;
            this.textBox1.Text = this.txt;
            // Puts the caret at the start instead of leaving the text selected.
            this.textBox1.Select(0, 0);
        }
        private void MTextForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // txt keeps its old value when the box text equals the form's own Text.
            if (textBox1.Text != this.Text)
            {
                txt = this.textBox1.Text;
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MTextForm));
            this.textBox1 = new TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox1.Font = new Font("宋体", 10.8f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.textBox1.Location = new Point(10, 10);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = ScrollBars.Both;
            this.textBox1.Size = new Size(606, 342);
            this.textBox1.TabIndex = 1;
            // 
            // MTextForm
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(624, 362);
            this.Controls.Add((Control)this.textBox1);
            this.Font = new Font("微软雅黑", 9f);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(2, 2, 2, 2);
            this.Name = "MTextForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "文本属性";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.MTextForm_FormClosing);
            this.Load += new EventHandler(this.MTextForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
