namespace EBNews
{
    partial class JALMERENNew
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JALMERENNew));
            this.eWebB1 = new EBNews.EWebB();
            this.SuspendLayout();
            // 
            // eWebB1
            // 
            this.eWebB1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eWebB1.Location = new System.Drawing.Point(0, 0);
            this.eWebB1.MinimumSize = new System.Drawing.Size(20, 20);
            this.eWebB1.Name = "eWebB1";
            this.eWebB1.ScrollBarsEnabled = false;
            this.eWebB1.Size = new System.Drawing.Size(596, 488);
            this.eWebB1.TabIndex = 0;
            this.eWebB1.Url = new System.Uri("http://news.example/index.aspx?newid=26", System.UriKind.Absolute);
            this.eWebB1.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.eWebB1_Navigating);
            // 
            // JALMERENNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(596, 488);
            this.Controls.Add(this.eWebB1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(612, 527);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(612, 527);
            this.Name = "JALMERENNew";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "新闻消息-新闻网";
            this.ResumeLayout(false);

        }

        #endregion

        private EWebB eWebB1;

    }
}
