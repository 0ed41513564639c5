/*
 * Tests for the translation library against a fixed Language.ini. The constructor writes the file
 * beside the runner before each test and Dispose deletes it afterwards. Each value holds a primary
 * text and a secondary text after "//". The second argument of ChangeLanguage picks the first
 * part, the second part, or both joined by " / ". TestForm holds one control of each kind the
 * translator rewrites, keyed in the file by form name and control name. The other tests cover the
 * property grid hooks and the exporter.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OfficeToolStrip;
using Renlevik;
using Xunit;

namespace Tests
{
    /// <summary>
    /// LanguageManager reads Language.ini beside the running exe, which here is the xunit runner.
    /// </summary>
    public class RenlevikTests : IDisposable
    {
        static readonly string Ini = Path.Combine(Application.StartupPath, "Language.ini");

        public RenlevikTests()
        {
            // Sections are named for the form and the kind of text. Menu items and grid headers
            // are keyed through their parent's name, as in menuStrip1.menuFile and
            // grid1.Headers.colName.
            File.WriteAllText(Ini, @"
[TestForm.Form]
TestForm.Text=窗口 // Window
[TestForm.Controls]
label1.Text=标签 // Label
menuStrip1.menuFile.Text=文件 // File
ribbonTab1.Text=开始 // Home
ribbonButton1.Text=新建 // New
[TestForm.ControlTooltips]
label1.ToolTip=提示 // Hint
[TestForm.Description]
ribbonButton1.ToolTipText=新建文件 // New file
[TestForm.HeaderText]
grid1.Headers.colName.Text=名称 // Name
[P.Item.DisplayName]
Shape=形状 // Shape
[P.Enums.Shape]
1=方 // Square
[Q]
.Width=宽 // Width
.Width.Category=外观 // Look
[T]
ok=确定 // OK
one=只有一段
");
        }

        public void Dispose()
        {
            File.Delete(Ini);
        }

        /// <summary>
        /// The texts set in code equal the primary parts in the file. Mode 0 therefore changes
        /// nothing visible, while modes 1 and 2 do.
        /// </summary>
        class TestForm : TranslatableForm
        {
            internal Label label1 = new Label { Name = "label1", Text = "标签" };
            internal ToolStripMenuItem menuFile = new ToolStripMenuItem { Name = "menuFile", Text = "文件" };
            internal ToolTip toolTip1 = new ToolTip();
            internal RibbonButton ribbonButton1 = new RibbonButton { Name = "ribbonButton1", Text = "新建", ToolTip = "新建文件" };
            internal RibbonTab ribbonTab1 = new RibbonTab { Name = "ribbonTab1", Text = "开始" };
            internal DataGridView grid1 = new DataGridView { Name = "grid1" };

            public TestForm()
            {
                Name = "TestForm";
                Text = "窗口";
                ribbonTab1.Controls.Add(ribbonButton1);
                grid1.Columns.Add("colName", "名称");
                // menuFile can be reached only through the MenuStrip, and ribbonButton1 only
                // through ribbonTab1 inside the Ribbon. Yet both are asserted as translated.
                Controls.AddRange(new Control[] {
                    label1, new MenuStrip { Name = "menuStrip1", Items = { menuFile } }, new Ribbon { Controls = { ribbonTab1 } }, grid1 });
                toolTip1.SetToolTip(label1, "提示");
            }
        }

        public class Item
        {
            public Shape Shape { get; set; }
        }

        public enum Shape { Circle, Square }

        public class Plate
        {
            [Category("布局"), Description("板宽")]
            public int Width { get; set; }
        }

        [Fact]
        public void IniValueFollowsTheDisplayModeAndMissesGiveTheDefault()
        {
            LanguageManager.ChangeLanguage("t", 0);
            Assert.Equal("确定", LanguageManager.Translate("T", "ok"));
            LanguageManager.ChangeLanguage("t", 1);
            Assert.Equal("OK", LanguageManager.Translate("T", "ok"));
            // "one" has no "//" part, so mode 1 returns the whole value.
            Assert.Equal("只有一段", LanguageManager.Translate("T", "one"));
            LanguageManager.ChangeLanguage("t", 2);
            Assert.Equal("确定 / OK", LanguageManager.Translate("T", "ok"));
            // A missing key, or a missing section on the next line, returns the given default.
            Assert.Equal("默认", LanguageManager.Translate("T", "none", "默认"));
            Assert.Equal("默认", LanguageManager.Translate("None", "ok", "默认"));
        }

        [Fact]
        public void FormIsTranslatedWhenCreated()
        {
            LanguageManager.ChangeLanguage("t", 1);
            using (TestForm form = new TestForm())
            {
                form.Show();
                Assert.Equal("Window", form.Text);
                Assert.Equal("Label", form.label1.Text);
                Assert.Equal("File", form.menuFile.Text);
                Assert.Equal("Hint", form.toolTip1.GetToolTip(form.label1));
                Assert.Equal("Home", form.ribbonTab1.Text);
                Assert.Equal("New", form.ribbonButton1.Text);
                Assert.Equal("New file", form.ribbonButton1.ToolTip);
                Assert.Equal("Name", form.grid1.Columns[0].HeaderText);
            }
        }

        [Fact]
        public void OpenFormIsRetranslatedWhenTheLanguageChanges()
        {
            LanguageService.Initialize();
            LanguageManager.ChangeLanguage("t", 0);
            using (TestForm form = new TestForm())
            {
                form.Show();
                // The form is already shown, so this change alone must rewrite its texts in both
                // parts.
                LanguageManager.ChangeLanguage("t", 2);
                Assert.Equal("标签 / Label", form.label1.Text);
                Assert.Equal("窗口 / Window", form.Text);
            }
        }

        [Fact]
        public void PropertyNamesAndEnumValuesAreTranslated()
        {
            LanguageManager.ChangeLanguage("t", 0);
            // Under the prefix "P", the property name comes from [P.Item.DisplayName] and enum
            // values from [P.Enums.Shape], keyed by number. So 1, Square, shows as 方, and the
            // converter maps 方 back to Square.
            LanguageManager.RegisterTypeForLocalization(typeof(Item), "P");
            using (PropertyGrid grid = new PropertyGrid { SelectedObject = new Item { Shape = Shape.Square } })
            {
                GridItem shape = grid.SelectedGridItem;
                TypeConverter converter = shape.PropertyDescriptor.Converter;
                Assert.Equal("形状", shape.Label);
                Assert.Equal("方", converter.ConvertToString(shape.Value));
                Assert.Equal(Shape.Square, converter.ConvertFromString("方"));
            }
            // Name, category and description each have their own key.
            PropertyDescriptor width = new DynamicPropertyDescriptor(TypeDescriptor.GetProvider(typeof(Plate)).GetTypeDescriptor(typeof(Plate)), "Q")
                .GetProperties(null)["Width"];
            Assert.Equal("宽", width.DisplayName);
            Assert.Equal("外观", width.Category);
            Assert.Equal("板宽", width.Description);
        }

        [Fact]
        public void ExportHoldsTheTextsOfTheFormsFound()
        {
            // The export scans the library's own assembly, not this one, so the form here is found
            // through its designer file in the nearest project directory above the current directory.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string file = Path.Combine(dir, "out.ini");
            string cwd = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Sample.csproj"), "");
            File.WriteAllText(Path.Combine(dir, "SampleForm.Designer.cs"), "this.button1.Text = \"确定\";");
            Directory.SetCurrentDirectory(dir);
            try
            {
                using (Timer t = new Timer { Interval = 100 })
                {
                    // Answers the save dialog with the file, then the message that follows.
                    t.Tick += (s, e) =>
                    {
                        // Each open form with an accept button is answered: a file-name box ending
                        // in .ini gets the target path, and the accept button is clicked.
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.AcceptButton != null).ToList())
                        {
                            foreach (ComboBox name in f.Controls.OfType<ComboBox>().Where(c => c.Text.EndsWith(".ini")))
                                name.Text = file;
                            f.AcceptButton.PerformClick();
                        }
                    };
                    t.Start();
                    new ComprehensiveTranslationExporter().ExportAllControlsToIni();
                }
                string text = File.ReadAllText(file);
                Assert.Contains("[Sample]", text);
                Assert.Contains("button1.Text=确定", text);
            }
            finally
            {
                // The current directory is restored before the temporary directory is deleted, so
                // later tests do not run inside it.
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(dir, true);
            }
            // A form found by creating it gives its own title too.
            var pageData = new Dictionary<string, object>();
            foreach (string part in new[] { "Controls", "DataGridViews", "ListViews", "TabControls" })
                pageData[part] = new OrderedDictionary();
            using (TestForm form = new TestForm())
            {
                // CollectControlTextsRecursive is private, so it is called by reflection on a
                // pageData filled with the four parts as OrderedDictionary values. The form's own
                // title lands under Controls as TestForm.Text.
                typeof(ComprehensiveTranslationExporter).GetMethod("CollectControlTextsRecursive", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new ComprehensiveTranslationExporter(), new object[] { form, pageData });
                Assert.Equal(form.Text, ((OrderedDictionary)pageData["Controls"])["TestForm.Text"]);
            }
        }
    }
}
