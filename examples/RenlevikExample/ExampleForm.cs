/*
 * Demo form whose property grid shows an ExampleItem. The type is registered under 示例 so the
 * grid's names and enum values get translated; the button cycles the value display mode and the
 * menu exports translations.
 */
using System;
using Renlevik;
namespace RenlevikExample

{
    /// <summary>
    /// 文字都由 Language.ini 的 [ExampleForm.*] 各节翻译，属性表格的名称和枚举值由 [示例.*] 各节翻译
    /// </summary>
    public partial class ExampleForm : TranslatableForm
    {
        public ExampleForm()
        {
            this.InitializeComponent();
            this.propertyGrid1.SelectedObject = new ExampleItem();
            LanguageManager.RegisterTypeForLocalization(typeof(ExampleItem), "示例");
        }
        /// <summary>
        /// 依次换成第一段文字、第二段文字、两段都显示
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Modes cycle 0, 1, 2 and back to 0 while the current language is kept.
            LanguageManager.ChangeLanguage(LanguageManager.CurrentLanguage, (LanguageManager.ValueDisplayMode + 1) % 3);
        }
        private void menuExport_Click(object sender, EventArgs e)
        {
            new ComprehensiveTranslationExporter().ExportAllControlsToIni();
        }
    }

    /// <summary>
    /// 属性表格显示的对象
    /// </summary>
    public class ExampleItem
    {
        public string Title { get; set; } = "示例";
        public Shape Shape { get; set; }
    }

    public enum Shape
    {
        Circle,
        Square
    }
}
