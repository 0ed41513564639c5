/*
 * Window for editing a diagram's texts. It sizes itself to the diagram's range and passes its size
 * and scale to the BarDiagram on every resize. The diagram then draws itself, picks texts on click
 * and moves the single edit box. When the box loses focus, a click lands or Enter or Tab is
 * pressed, the typed text goes to the diagram together with the table callback. The window
 * repaints whenever the diagram reports a change.
 */
using System;
using System.ComponentModel;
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
        private IContainer components = (IContainer)null;
        private TextBox editBox;
        /// <summary>
        /// 编辑的节头
        /// </summary>
        private BarDiagram mJt;
        /// <summary>
        /// 文字修改后回传表格
        /// </summary>
        private DelToTable mDel;
        /// <summary>
        /// 显示的节头范围（节头单位）
        /// </summary>
        private SizeF mSize;
        public FormJT(BarDiagram jt, DelToTable del, Point max, Point min)
        {
            this.mJt = jt;
            this.mDel = del;
            //图形范围四周各留20给文字，先按4倍显示
            this.mSize = new SizeF(max.X - min.X + 40, max.Y - min.Y + 40);
            this.InitializeComponent();
            // Set after InitializeComponent, which would otherwise leave the client area at
            // 760×180; a range of (0,0)–(150,30) gives mSize 190×70 and a 760×280 window.
            this.ClientSize = new Size((int)(this.mSize.Width * 4), (int)(this.mSize.Height * 4));
        }
        /// <summary>
        /// 比例随窗口大小，画图和点选用同一位置和比例
        /// </summary>
        private void FormJT_Resize(object sender, EventArgs e)
        {
            // The smaller of the two ratios is used so the whole range fits: a 760×280 client over
            // 190×70 gives 4.
            this.mJt.SetData(0, 0, this.ClientSize.Width, this.ClientSize.Height, Math.Min(this.ClientSize.Width / this.mSize.Width, this.ClientSize.Height / this.mSize.Height));
            // The box was placed for the old scale, so it is hidden rather than left out of line
            // with its text.
            this.editBox.Visible = false;
            this.Invalidate();
        }
        private void FormJT_Paint(object sender, PaintEventArgs e)
        {
            //整个重画：带剪裁的画布缩放旋转后会丢文字
            e.Graphics.ResetClip();
            this.mJt.DrawJT(e.Graphics);
        }
        private void FormJT_MouseDown(object sender, MouseEventArgs e)
        {
            //保存正在改的文字，点到文字时编辑框移到那里
            this.editBox_Validated(sender, e);
            this.editBox.Visible = false;
            this.mJt.MouseDown(e.Location, this.editBox);
        }
        private void editBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Tab would normally move focus away; marking it an input key lets editBox_KeyDown
            // receive it.
            if (e.KeyCode == Keys.Tab)
                e.IsInputKey = true;
        }
        /// <summary>
        /// 回车或Tab：保存文字，编辑下一个文字，没有下一个时关掉编辑框
        /// </summary>
        private void editBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.Tab)
                return;
            // Keeps the key from also reaching the text box as typed input.
            e.SuppressKeyPress = true;
            this.editBox_Validated(sender, e);
            if (this.mJt.KeyDown(this.editBox) != 0)
                this.editBox.Visible = false;
        }
        private void editBox_TextChanged(object sender, EventArgs e)
        {
            this.mJt.TextChanged(this.editBox);
        }
        private void editBox_Validated(object sender, EventArgs e)
        {
            // Repaints only when the diagram reports that saving the text changed something.
            if (this.mJt.editBox_Validated(this.editBox, this.mDel))
                this.Invalidate();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.editBox = new TextBox();
            this.SuspendLayout();
            // 
            // editBox
            // 
            this.editBox.Location = new Point(0, 0);
            this.editBox.Name = "editBox";
            this.editBox.Size = new Size(60, 21);
            this.editBox.TabIndex = 0;
            this.editBox.Visible = false;
            this.editBox.KeyDown += new KeyEventHandler(this.editBox_KeyDown);
            this.editBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.editBox_PreviewKeyDown);
            this.editBox.TextChanged += new EventHandler(this.editBox_TextChanged);
            this.editBox.Validated += new EventHandler(this.editBox_Validated);
            // 
            // FormJT
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.ClientSize = new Size(760, 180);
            this.Controls.Add((Control)this.editBox);
            this.DoubleBuffered = true;
            this.Name = "FormJT";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "节头";
            this.Paint += new PaintEventHandler(this.FormJT_Paint);
            this.MouseDown += new MouseEventHandler(this.FormJT_MouseDown);
            this.Resize += new EventHandler(this.FormJT_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
