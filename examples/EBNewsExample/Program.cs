using System;
using System.Windows.Forms;
using EBNews;

namespace EBNewsExample
{
    internal static class Program
    {
        /// <summary>
        /// Opens the news window on the url given on the command line (the news page when none).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new JALMERENNew(args.Length > 0 ? args[0] : ""));
        }
    }
}
