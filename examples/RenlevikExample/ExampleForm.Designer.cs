using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OfficeToolStrip;
namespace RenlevikExample
{
    partial class ExampleForm
    {
        private IContainer components = (IContainer)null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuExport;
        private Ribbon ribbon1;
        private RibbonTab ribbonTab1;
        private RibbonPanel ribbonPanel1;
        private RibbonButton ribbonButton1;
        private Label label1;
        private Button button1;
        private ToolTip toolTip1;
        private PropertyGrid propertyGrid1;
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = (IContainer)new Container();
            this.menuStrip1 = new MenuStrip();
            this.menuExport = new ToolStripMenuItem();
            this.ribbon1 = new Ribbon();
            this.ribbonTab1 = new RibbonTab();
            this.ribbonPanel1 = new RibbonPanel();
            this.ribbonButton1 = new RibbonButton();
            this.label1 = new Label();
            this.button1 = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.propertyGrid1 = new PropertyGrid();
            this.menuStrip1.SuspendLayout();
            this.ribbon1.SuspendLayout();
            this.ribbonTab1.SuspendLayout();
            this.ribbonPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.menuExport});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(720, 25);
            this.menuStrip1.TabIndex = 0;
            // 
            // menuExport
            // 
            this.menuExport.Name = "menuExport";
            this.menuExport.Text = "导出";
            this.menuExport.Click += new EventHandler(this.menuExport_Click);
            // 
            // ribbon1
            // 
            this.ribbon1.Controls.Add((Control)this.ribbonTab1);
            this.ribbon1.Dock = DockStyle.Top;
            this.ribbon1.Location = new Point(0, 25);
            this.ribbon1.Name = "ribbon1";
            this.ribbon1.Size = new Size(720, 90);
            this.ribbon1.TabIndex = 1;
            // 
            // ribbonTab1
            // 
            this.ribbonTab1.Controls.Add((Control)this.ribbonPanel1);
            this.ribbonTab1.Name = "ribbonTab1";
            this.ribbonTab1.Size = new Size(200, 80);
            this.ribbonTab1.TabIndex = 0;
            this.ribbonTab1.Text = "开始";
            // 
            // ribbonPanel1
            // 
            this.ribbonPanel1.Controls.Add((Control)this.ribbonButton1);
            this.ribbonPanel1.Name = "ribbonPanel1";
            this.ribbonPanel1.Size = new Size(120, 60);
            this.ribbonPanel1.TabIndex = 0;
            this.ribbonPanel1.Text = "文件";
            // 
            // ribbonButton1
            // 
            this.ribbonButton1.Name = "ribbonButton1";
            this.ribbonButton1.Size = new Size(90, 40);
            this.ribbonButton1.TabIndex = 0;
            this.ribbonButton1.Text = "新建";
            this.ribbonButton1.ToolTip = "新建一个文件";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 130);
            this.label1.Name = "label1";
            this.label1.Text = "点按钮切换显示方式";
            // 
            // button1
            // 
            this.button1.Location = new Point(12, 160);
            this.button1.Name = "button1";
            this.button1.Size = new Size(120, 30);
            this.button1.TabIndex = 2;
            this.button1.Text = "切换";
            this.toolTip1.SetToolTip((Control)this.button1, "切换显示方式");
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = DockStyle.Right;
            this.propertyGrid1.Location = new Point(440, 115);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new Size(280, 285);
            this.propertyGrid1.TabIndex = 3;
            // 
            // ExampleForm
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(720, 400);
            this.Controls.Add((Control)this.label1);
            this.Controls.Add((Control)this.button1);
            this.Controls.Add((Control)this.propertyGrid1);
            this.Controls.Add((Control)this.ribbon1);
            this.Controls.Add((Control)this.menuStrip1);
            this.Font = new Font("微软雅黑", 9f);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ExampleForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "翻译示例";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ribbon1.ResumeLayout(false);
            this.ribbonTab1.ResumeLayout(false);
            this.ribbonTab1.PerformLayout();
            this.ribbonPanel1.ResumeLayout(false);
            this.ribbonPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
