using System;
using System.Windows.Forms;
using Renlevik;

namespace RenlevikExample
{
    internal static class Program
    {
        /// <summary>
        /// Loads Language.ini beside the exe and opens the example form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            LanguageService.AutoRegisterAllForms();
            LanguageManager.Initialize();
            Application.Run(new ExampleForm());
        }
    }
}
