/*
 * Main window for designing a plate: toolbar buttons add shapes to the LaPaiPanel, open and save
 * .lp files and fit the view, beside a property grid that the panel drives. The constructor fills
 * static example data that LaPaiMember reads, builds the controls and links the grid to the panel.
 * The start file is opened only in the Load handler, which then fits and draws the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Renlevik;
namespace liaopai

{
    /// <summary>
    /// 料牌设计主界面：左边是料牌，右边是属性表格
    /// </summary>
    public class CoverForm : TranslatableForm
    {
        /// <summary>
        /// 1：文字照原样显示，0：经 LaPaiMember.YuYanZhuangHuan 转换
        /// </summary>
        public static int YuYanID = 1;
        /// <summary>
        /// 示例数据：$name$ 的值（string），表格的行（List&lt;string[]&gt;）
        /// </summary>
        public static Hashtable HasExampleData = new Hashtable();
        /// <summary>
        /// File to open on load; null or empty opens none.
        /// </summary>
        private string path;
        private IContainer components = (IContainer)null;
        private ToolStrip toolStrip1;
        private ToolStripButton btnLine;
        private ToolStripButton btnRectangle;
        private ToolStripButton btnString;
        private ToolStripButton btnString1;
        private ToolStripButton btnImage;
        private ToolStripButton btnDelete;
        private ToolStripButton btnOpen;
        private ToolStripButton btnSave;
        private ToolStripButton btnShowAll;
        private PropertyGrid propertyGrid1;
        internal LaPaiPanel laPaiPanel1;

        public CoverForm(string path, float dpi, int yuYanID)
        {
            // Static, so the last window constructed sets it for every reader.
            YuYanID = yuYanID;
            LoadExampleData(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExampleData.txt"));
            this.InitializeComponent();
            this.laPaiPanel1.PropertyGrid = this.propertyGrid1;
            // The grid starts on the board size.
            this.propertyGrid1.SelectedObject = this.laPaiPanel1.CRegBox;
            this.path = path;
        }

        /// <summary>
        /// 读示例数据：name=值 为 $name$ 的值；[名称] 之后每行是表格的一行，单元格用 | 分开
        /// </summary>
        private static void LoadExampleData(string path)
        {
            // A new table each time, so a missing file leaves it empty and keyS empty too.
            HasExampleData = new Hashtable();
            List<string[]> table = null;
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    // Blank lines and lines starting with ; are skipped; for a repeated name the
                    // last value wins.
                    if (line.Trim() == "" || line.StartsWith(";"))
                        continue;
                    // Once a [name] line is seen, every later line is a row of that table, even
                    // one containing =: after [T], "a|b" adds row {a, b} and "x=1" adds row
                    // {"x=1"}.
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        HasExampleData[line.Substring(1, line.Length - 2)] = table = new List<string[]>();
                    else if (table != null)
                        table.Add(line.Split('|'));
                    else if (line.Contains("="))
                        HasExampleData[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            // 有示例数据的字段显示为红色，表格字段加框
            LaPaiMember.keyS = HasExampleData.Keys.Cast<string>().ToArray();
            // kStr is fixed and does not come from the file.
            LaPaiMember.kStr = "战略征召,战役计划,联盟卡,旗帜背景";
        }

        /// <summary>
        /// 启动时打开的料牌要等窗口建好再打开（选中改变时面板要 BeginInvoke）
        /// </summary>
        private void CoverForm_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.path))
                this.laPaiPanel1.OpenFile(this.path);
            this.laPaiPanel1.ShowAll();
            this.laPaiPanel1.Draw();
        }

        private void btnLine_Click(object sender, EventArgs e)
        {
            // Each new shape replaces ShowMember and starts at the origin: lines are 100 long,
            // rectangles 100 by 60, and data boxes 160 by 40.
            this.laPaiPanel1.ShowMember = new LaPai_Line(new PointF(0, 0), new PointF(100, 0));
        }

        private void btnRectangle_Click(object sender, EventArgs e)
        {
            this.laPaiPanel1.ShowMember = new LaPai_Rectangle(new PointF(0, 0), new PointF(100, 60));
        }

        private void btnString_Click(object sender, EventArgs e)
        {
            this.laPaiPanel1.ShowMember = new LaPai_String(new PointF(0, 0), new PointF(160, 40), "文字");
        }

        private void btnString1_Click(object sender, EventArgs e)
        {
            this.laPaiPanel1.ShowMember = new LaPai_String1();
        }

        private void btnImage_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "图片|*.bmp;*.jpg;*.jpeg;*.png;*.gif|所有文件|*.*";
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                Image image = Image.FromFile(dlg.FileName);
                // Width is fixed at 100 and height keeps the picture's aspect: an 800 by 600
                // picture gives 100 by 75.
                LaPai_Image l = new LaPai_Image(new PointF(0, 0), new PointF(100, 100f * image.Height / image.Width));
                l.Image = image;
                this.laPaiPanel1.ShowMember = l;
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            this.laPaiPanel1.Delete();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "料牌文件|*.lp|所有文件|*.*";
                // Cancel leaves the panel unchanged.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    this.laPaiPanel1.OpenFile(dlg.FileName);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "料牌文件|*.lp|所有文件|*.*";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    this.laPaiPanel1.Save(dlg.FileName);
            }
        }

        private void btnShowAll_Click(object sender, EventArgs e)
        {
            this.laPaiPanel1.ShowAll();
            this.laPaiPanel1.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docking lays out from the last added control back, so the toolbar and grid take their
        /// edges before the panel fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new ToolStrip();
            this.btnLine = new ToolStripButton();
            this.btnRectangle = new ToolStripButton();
            this.btnString = new ToolStripButton();
            this.btnString1 = new ToolStripButton();
            this.btnImage = new ToolStripButton();
            this.btnDelete = new ToolStripButton();
            this.btnOpen = new ToolStripButton();
            this.btnSave = new ToolStripButton();
            this.btnShowAll = new ToolStripButton();
            this.propertyGrid1 = new PropertyGrid();
            this.laPaiPanel1 = new LaPaiPanel();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.btnLine,
            this.btnRectangle,
            this.btnString,
            this.btnString1,
            this.btnImage,
            this.btnDelete,
            this.btnOpen,
            this.btnSave,
            this.btnShowAll});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(984, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // btnLine
            // 
            this.btnLine.Name = "btnLine";
            this.btnLine.Text = "直线";
            this.btnLine.Click += new EventHandler(this.btnLine_Click);
            // 
            // btnRectangle
            // 
            this.btnRectangle.Name = "btnRectangle";
            this.btnRectangle.Text = "矩形";
            this.btnRectangle.Click += new EventHandler(this.btnRectangle_Click);
            // 
            // btnString
            // 
            this.btnString.Name = "btnString";
            this.btnString.Text = "数据框";
            this.btnString.Click += new EventHandler(this.btnString_Click);
            // 
            // btnString1
            // 
            this.btnString1.Name = "btnString1";
            this.btnString1.Text = "文本";
            this.btnString1.Click += new EventHandler(this.btnString1_Click);
            // 
            // btnImage
            // 
            this.btnImage.Name = "btnImage";
            this.btnImage.Text = "图片";
            this.btnImage.Click += new EventHandler(this.btnImage_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Text = "删除";
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Text = "打开";
            this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
            // 
            // btnSave
            // 
            this.btnSave.Name = "btnSave";
            this.btnSave.Text = "保存";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnShowAll
            // 
            this.btnShowAll.Name = "btnShowAll";
            this.btnShowAll.Text = "全图";
            this.btnShowAll.Click += new EventHandler(this.btnShowAll_Click);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = DockStyle.Right;
            this.propertyGrid1.Location = new Point(704, 25);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new Size(280, 536);
            this.propertyGrid1.TabIndex = 2;
            // 
            // laPaiPanel1
            // 
            this.laPaiPanel1.Dock = DockStyle.Fill;
            this.laPaiPanel1.Location = new Point(0, 25);
            this.laPaiPanel1.Name = "laPaiPanel1";
            this.laPaiPanel1.Size = new Size(704, 536);
            this.laPaiPanel1.TabIndex = 1;
            // 
            // CoverForm
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(984, 561);
            this.Controls.Add((Control)this.laPaiPanel1);
            this.Controls.Add((Control)this.propertyGrid1);
            this.Controls.Add((Control)this.toolStrip1);
            this.Font = new Font("微软雅黑", 9f);
            this.Name = "CoverForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "料牌设计";
            this.Load += new EventHandler(this.CoverForm_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
