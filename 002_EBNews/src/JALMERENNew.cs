/*
 * Shows the news site in an embedded browser and opens off-site links in the system's default
 * browser instead. When a navigation starts and the status text names a link outside news.example,
 * the handler hands it to OpenWebHelp, stops, and reloads the page it was on.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace EBNews
{
    public partial class JALMERENNew : Form
    {
        private string ss = "";
        /// <summary>
        /// Set to 1 once a link is handed off or the offline notice shows, so the reload's own
        /// Navigating event passes through and resets it to 0.
        /// </summary>
        private int t = 0;

        public JALMERENNew()
        {
            InitializeComponent();
            
        }
        public JALMERENNew(string url)
        {
            InitializeComponent();
            this.eWebB1.IsWebBrowserContextMenuEnabled = false;
            if (string.IsNullOrEmpty(url))
            {
                url = "http://news.example/index.aspx?newid=26";
            }
            eWebB1.Navigate(url);
        }
        public void OpenWebHelp(string url)
        {
            #region 判断网络是否连接
            bool isNet = NetworkInterface.GetIsNetworkAvailable();
            if (isNet)
            {
                if (t == 0)
                {
                    Uri target;
                    // Only absolute http or https addresses are opened; other status text is
                    // dropped, yet t still becomes 1.
                    if (Uri.TryCreate(url, UriKind.Absolute, out target)
                        && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
                    {
                        using (Process process = new Process())
                        {
                            process.StartInfo.FileName = target.AbsoluteUri;
                            process.StartInfo.UseShellExecute = true;
                            process.Start();
                        }
                    }
                    t = 1;
                }
            }
            else
            {
                MessageBox.Show("无网络链接！请链接网络！");
                t = 1;
            }
            #endregion
        }

        private void eWebB1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (eWebB1.Url == null) return;
            string urltxt = eWebB1.Url.ToString();
            // Status text, usually the link being followed, is taken as the target.
            ss = eWebB1.StatusText;
            if (t == 0 && !string.IsNullOrEmpty(ss) && !ss.Contains("news.example"))
            {
                this.OpenWebHelp(ss);
                eWebB1.Stop();
                eWebB1.Navigate(urltxt);
                ss = null;
            }
            else t = 0;
        }
    }
}
