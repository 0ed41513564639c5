/*
 * Carries the address and frame name of a pending navigation, with Cancel inherited from
 * CancelEventArgs.
 */
using System.ComponentModel;
namespace EBNews
{
    public class WebBrowserExtendedNavigatingEventArgs : CancelEventArgs
    {
        private string _Frame;
        private string _Url;

        /// <summary>
        /// Both values are stored as given, null included.
        /// </summary>
        public WebBrowserExtendedNavigatingEventArgs(string url, string frame)
        {
            _Url = url;
            _Frame = frame;
        }

        public string Frame
        {
            get { return _Frame; }
        }

        public string Url
        {
            get { return _Url; }
        }
    }
}
