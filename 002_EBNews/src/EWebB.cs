using System.Windows.Forms;

namespace EBNews
{
    /// <summary>
    /// The news window's browser control.
    /// </summary>
    public class EWebB : WebBrowser
    {
    }
}
