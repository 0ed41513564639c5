using System;
using System.Windows.Forms;
using Renlevik;

namespace liaopai
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before the first window is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            // Language.ini beside the exe translates the forms and the property grid.
            LanguageService.AutoRegisterAllForms();
            LanguageManager.Initialize();
            Application.Run(new CoverForm("", 11.81f, 1));
        }
    }
}
