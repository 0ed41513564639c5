/*
 * Localizes a WinForms interface from one Language.ini file in the application's startup folder.
 * LoadTranslations parses that file into a per-language table of sections and keys, and it shapes
 * each value by ValueDisplayMode while parsing. Translate reads the current language's table and
 * falls back to a caller-supplied default when the language, section or key is missing. The
 * walking methods build section and key names from a page name plus control, item or column names,
 * and they write back whatever Translate returns. A language must be loaded through Initialize,
 * SetLanguage or ChangeLanguage before these walks, or every lookup returns its default.
 * LanguageChanged and RefreshAllPropertyGrids then let open grids rebuild their rows from the type
 * descriptors.
 */
namespace Renlevik
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;

    public static class LanguageManager
    {
        /// <summary>
        /// Sets how LoadTranslations turns a value of the form "first // second" into display text.
        /// 0 keeps the first part, 1 keeps the second part (or the first if there is none), and 2
        /// joins them as "first / second"; any other number acts like 0. The value is read only
        /// while a file is parsed, so a change shows only after translations are loaded again.
        /// </summary>
        public static int ValueDisplayMode = 0;
        private static readonly Dictionary<Type, string> _localizedTypes;
        /// <summary>
        /// Names the language whose table Translate reads. The static constructor sets zh-TW, so
        /// until Initialize, SetLanguage or ChangeLanguage runs, lookups use that name and return
        /// defaults unless that name was loaded.
        /// </summary>
        private static string _currentLanguage;
        /// <summary>
        /// Holds three levels: the language name, then the section name (the text inside [ ] in the
        /// file), then the key, which maps to display text. A reload replaces a language's whole
        /// section table in one assignment instead of editing it in place.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, string>>> _allTranslations;
        /// <summary>
        /// Lists control types that TranslateControl skips when it sets a control's own text;
        /// subclasses match too, through IsAssignableFrom. Their children and context menus are
        /// still visited.
        /// </summary>
        private static readonly List<Type> _redundantContainerTypes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static LanguageManager()
        {
            _localizedTypes = new Dictionary<Type, string>();
            _currentLanguage = "zh-TW";
            _allTranslations = new ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, string>>>();
            _redundantContainerTypes = new List<Type>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeLanguage(string language, int displayMode)
        {
            // The mode is stored before SetLanguage runs because LoadTranslations applies it while
            // parsing. In the reverse order, the new language would load with the old display
            // mode.
            ValueDisplayMode = displayMode;
            LanguageManager.SetLanguage(language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterTypeForLocalization(Type type, string pageName)
        {
            // Registers a type only once. Later calls with another page name are ignored, and the
            // first page name and provider stay in place.
            if (!_localizedTypes.ContainsKey(type))
            {
                _localizedTypes[type] = pageName;
                var provider = new DynamicTypeDescriptionProvider(type, pageName);
                // From here on, TypeDescriptor queries for this type, such as a PropertyGrid
                // listing its properties, go to the added provider first.
                TypeDescriptor.AddProvider(provider, type);
                // 初始化列舉型別
                object instance = Activator.CreateInstance(type);
                TranslateEnumProperties(pageName, instance);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshAllPropertyGrids()
        {
            // Subscribers run before any grid is rebound, so they can update state that the grids
            // will read. The event fires even when no form is open.
            LanguageChanged?.Invoke();
            foreach (Form form in Application.OpenForms)
            {
                RefreshPropertyGrids(form);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RefreshPropertyGrids(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                // Setting SelectedObject to null and back makes the grid drop and rebuild its
                // rows, which rereads names and converters through TypeDescriptor. The walk stops
                // at a grid that has a selection. Any other control with children, including a
                // grid with no selection, is searched further.
                if (control is PropertyGrid propertyGrid && propertyGrid.SelectedObject != null)
                {
                    object temp = propertyGrid.SelectedObject;
                    propertyGrid.SelectedObject = null;
                    propertyGrid.SelectedObject = temp;
                }
                else if (control.HasChildren)
                {
                    RefreshPropertyGrids(control);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsLanguageLoaded(string language)
        {
            // Returns true once a load under this name has finished parsing. A missing file or a
            // read error leaves the name absent, or keeps an earlier successful load.
            return _allTranslations.ContainsKey(language);
        }

        /// <summary>
        /// Raised by SetLanguage after the new table is stored, and by RefreshAllPropertyGrids
        /// before the grids are rebound.
        /// </summary>
        public static event Action LanguageChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize(string defaultLanguage = "en-US")
        {
            // Unlike SetLanguage, this raises no LanguageChanged event.
            _currentLanguage = defaultLanguage;
            LoadTranslations(defaultLanguage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLanguage(string language)
        {
            Console.WriteLine("Changing language from " + language + " to " + _currentLanguage);
            // The name is switched before the load. If the load fails, Translate still looks up
            // the new name and returns defaults unless that name was loaded earlier.
            _currentLanguage = language;
            Console.WriteLine("Updated _currentLanguage at " + _currentLanguage);
            Console.WriteLine("Calling LoadTranslations for " + language);
            // The file is parsed again on every call, even for a language that is already loaded;
            // this is how a changed ValueDisplayMode takes effect.
            LoadTranslations(language);
            Console.WriteLine("Calling LanguageChanged event");
            Console.WriteLine("Event subscribers count: " + (LanguageChanged != null ? LanguageChanged.GetInvocationList().Length.ToString() : "null"));
            // Fires only after the table is stored, so handlers that call Translate get the new
            // language's text.
            LanguageChanged?.Invoke();
            Console.WriteLine("LanguageChanged event triggered for language: " + language);
        }

        public static string CurrentLanguage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _currentLanguage; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadTranslations(string language)
        {
            // The path is fixed, so the same Language.ini is read for every language. The language
            // argument only names the slot the result is stored under.
            string iniPath = Path.Combine(Application.StartupPath, "Language.ini");
            if (!File.Exists(iniPath))
            {
                Trace.WriteLine("LoadTranslations: Language file not found at " + iniPath);
            }
            else
            {
                // The table is built separately and stored only at the end, so a read error leaves
                // any earlier table for this language untouched.
                var translations = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
                ConcurrentDictionary<string, string> currentSection = null;
                try
                {
                    // The whole file is read as UTF-8 at once. A read failure lands in the catch
                    // below, which only writes a trace line.
                    string[] lines = File.ReadAllLines(iniPath, Encoding.UTF8);
                    Trace.WriteLine(string.Format("LoadTranslations: Language.ini read, total lines: {0}", lines.Length));
                    foreach (string line in lines)
                    {
                        string trimmed = line.Trim();
                        // Blank lines and lines starting with ; are skipped. Key lines before the
                        // first [section] header are also dropped, because currentSection is still
                        // null for them.
                        if (trimmed.StartsWith(";") || string.IsNullOrWhiteSpace(trimmed))
                            continue;
                        if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
                        {
                            string section = trimmed.Substring(1, trimmed.Length - 2);
                            currentSection = new ConcurrentDictionary<string, string>();
                            // For "[Main.Controls]" the section name is "Main.Controls". A header
                            // that appears again gets a fresh dictionary that replaces the earlier
                            // one, so only the keys after its last occurrence survive.
                            translations[section] = currentSection;
                        }
                        else if (currentSection != null && trimmed.Contains("="))
                        {
                            int equalIndex = trimmed.IndexOf('=');
                            if (equalIndex < 0)
                                continue;
                            // Only the first = splits the line, so "Msg = a=b" gives key "Msg" and
                            // value "a=b".
                            string key = trimmed.Substring(0, equalIndex).Trim();
                            string fullValue = trimmed.Substring(equalIndex + 1).Trim();
                            // Example: "OK = Yes // Confirm" gives the parts "Yes" and "Confirm".
                            // The separator needs a space on each side, so "a//b" stays one part.
                            // An empty value yields no parts, and value1 falls back to the empty
                            // fullValue.
                            string[] parts = fullValue.Split(new string[] { " // " }, StringSplitOptions.RemoveEmptyEntries);
                            string value1 = parts.Length > 0 ? parts[0].Trim() : fullValue;
                            string value2 = parts.Length > 1 ? parts[1].Trim() : "";
                            string displayValue;
                            // With "Yes // Confirm", mode 0 stores "Yes", mode 1 stores "Confirm",
                            // and mode 2 stores "Yes / Confirm". With no second part, every mode
                            // stores "Yes".
                            switch (ValueDisplayMode)
                            {
                                case 0: displayValue = value1; break;
                                case 1: displayValue = string.IsNullOrEmpty(value2) ? value1 : value2; break;
                                case 2: displayValue = string.IsNullOrEmpty(value2) ? value1 : value1 + " / " + value2; break;
                                default: displayValue = value1; break;
                            }
                            // When a key appears twice in one section, the later value wins.
                            currentSection[key] = displayValue;
                        }
                    }
                    _allTranslations[language] = translations;
                    Trace.WriteLine(string.Format("LoadTranslations: Finished loading translations for language {0}, section count: {1}",
                        language, _allTranslations[language]?.Count ?? 0));
                }
                catch (Exception ex)
                {
                    // Errors are only traced, so callers get no signal. By this point SetLanguage
                    // or Initialize has already switched _currentLanguage.
                    Trace.WriteLine("LoadTranslations: Error reading Language.ini - " + ex.Message);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Translate(string section, string key, string defaultValue = "")
        {
            try
            {
                // Each of the three lookups falls back to defaultValue. A caller that passes a
                // control's current text therefore keeps that text when anything is missing.
                if (!_allTranslations.TryGetValue(_currentLanguage, out var translations))
                {
                    Debug.WriteLine("Translate: Language " + _currentLanguage + " translations not found");
                    return defaultValue;
                }
                if (!translations.TryGetValue(section, out var sectionDict))
                {
                    Debug.WriteLine("Translate: Section " + section + " not found (language " + _currentLanguage + ")");
                    return defaultValue;
                }
                if (!sectionDict.TryGetValue(key, out string result))
                {
                    Debug.WriteLine("Translate: Language " + _currentLanguage + ", Section [" + section + "] key " + key + " not found");
                    return defaultValue;
                }
                Console.WriteLine("Translate: Section [" + section + "], Key " + key + ", Original value: " + result);
                // Turns each backslash-n pair written in the file into a real line break, so
                // Line1\nLine2 in Language.ini shows on two lines.
                return result.Replace("\\n", "\n");
            }
            catch
            {
            }
            // Reached only when a lookup throws; the exception is swallowed and the default is
            // returned.
            return defaultValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string TranslateEnum(object enumValue)
        {
            if (enumValue == null) 
                return string.Empty;

            Type enumType = enumValue.GetType();
            // For example, MyNs.Mode.Enum with key "2" for the value whose number is 2. The enum's
            // own name is the fallback, whatever the enum's underlying type.
            string section = enumType.FullName + ".Enum";
            return Translate(section, Convert.ToInt64(enumValue).ToString(), enumValue.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TranslateControl(string pageName, Control control)
        {
            if (control == null) return;

            // Control keys live in the "<page>.Controls" section. For page "Main" and a control
            // that ControlTextHelper names "okButton", the section is "Main.Controls" and the key
            // is "okButton.Text".
            string baseSection = pageName + ".Controls";
            string controlName = ControlTextHelper.GetControlName(control);

            // Form：翻譯標題
            if (control is Form form && !string.IsNullOrEmpty(controlName))
            {
                // The form's current title is the default, so a missing key leaves the title
                // unchanged.
                string translatedText = Translate(baseSection, controlName + ".Text", form.Text);
                if (!string.IsNullOrEmpty(translatedText))
                {
                    form.Text = translatedText;
                }
            }

            // ToolStrip：根據是否有Name決定Section和Key
            if (control is ToolStrip toolStrip)
            {
                Console.WriteLine("Processing ToolStrip: " + control.Name + ", Type: " + control.GetType().Name);
                if (!string.IsNullOrEmpty(toolStrip.Name))
                {
                    TranslateToolStripItems(pageName, toolStrip.Items, toolStrip.Name);
                }
                else
                {
                    // An unnamed strip is keyed by its position in its parent's Controls. The
                    // third child becomes "ToolStrip_Index2", and a strip with no parent becomes
                    // "ToolStrip_Index-1". Reordering controls therefore changes the key.
                    string toolStripSection = string.Format("ToolStrip_Index{0}", GetControlIndex(toolStrip));
                    TranslateToolStripItems(pageName, toolStrip.Items, toolStripSection);
                }
            }

            // The check compares the type name as a string, so any class named RibbonControl, in
            // any namespace, takes this path.
            if (control.GetType().Name == "RibbonControl")
            {
                TranslateRibbonControls(pageName, control);
            }

            object ribbonControl = control;
            if (ControlHelper.IsRibbonControl(ribbonControl))
            {
                string controlKey = ControlHelper.GetRibbonControlName(ribbonControl);
                if (!string.IsNullOrEmpty(controlKey))
                {
                    string textKey = controlKey + ".Text";
                    // The item's current text is the default, so a missing key writes the same
                    // text back.
                    string translatedText = Translate(baseSection, textKey, ControlHelper.GetRibbonControlText(ribbonControl));
                    if (!string.IsNullOrEmpty(translatedText))
                    {
                        ControlHelper.SetRibbonControlText(ribbonControl, translatedText);
                    }

                    // RibbonButton：顯示提示
                    if (ribbonControl is OfficeToolStrip.RibbonButton)
                    {
                        string description = controlKey + ".ToolTipText";
                        // Here ribbon button tooltips are read from the "<page>.Description"
                        // section, while TranslateRibbonButtonToolTip reads
                        // "<page>.ControlTooltips". An entry meant for both paths must appear in
                        // both sections.
                        string translatedToolTip = Translate(pageName + ".Description", description, ControlHelper.GetRibbonButtonToolTip(ribbonControl));
                        if (!string.IsNullOrEmpty(translatedToolTip))
                        {
                            ControlHelper.SetRibbonButtonToolTip(ribbonControl, translatedToolTip);
                        }
                    }
                }
                else
                {
                    string ribbonControlKey = ControlHelper.GetRibbonControlKey(ribbonControl) + ".Text";
                    string translatedText = Translate(baseSection, ribbonControlKey, ControlHelper.GetRibbonControlText(ribbonControl));
                    if (!string.IsNullOrEmpty(translatedText))
                    {
                        ControlHelper.SetRibbonControlText(ribbonControl, translatedText);
                    }
                }
            }

            // DataGridView：翻譯列標頭
            if (control is DataGridView dgv)
            {
                foreach (DataGridViewColumn column in dgv.Columns)
                {
                    if (!string.IsNullOrEmpty(column.Name))
                    {
                        // For a grid named "orders" and a column named "qty", the key is
                        // "orders.Headers.qty.Text" in the "<page>.HeaderText" section. Columns
                        // without a Name keep their header.
                        string columnKey = dgv.Name + ".Headers." + column.Name + ".Text";
                        string translatedText = Translate(pageName + ".HeaderText", columnKey, column.HeaderText);
                        if (!string.IsNullOrEmpty(translatedText))
                        {
                            column.HeaderText = translatedText;
                        }
                    }
                }
            }

            // 普通控件文本翻譯（Button、Label等）
            if (!_redundantContainerTypes.Any(t => t.IsAssignableFrom(control.GetType())) && !string.IsNullOrEmpty(controlName))
            {
                // Text is read and written through ControlTextHelper. Controls whose text is empty
                // are skipped, so an empty label is never filled from the file.
                string originalText = ControlTextHelper.GetControlText(control);
                if (!string.IsNullOrEmpty(originalText))
                {
                    string translatedText = Translate(baseSection, controlName + ".Text", originalText);
                    if (!string.IsNullOrEmpty(translatedText))
                    {
                        // Any literal backslash-r-backslash-n pair becomes a line break and the
                        // "_ValueTooltips" marker is cut out; TranslateToolStripItems applies the
                        // same cleanup.
                        ControlTextHelper.SetControlText(control, translatedText.Replace("\\r\\n", "\r\n").Replace("_ValueTooltips", ""));
                    }
                }
            }

            // 遞迴翻譯子控件和上下文菜單
            foreach (Control child in control.Controls)
            {
                // Children are visited depth-first after their parent, each with the same page
                // name. Every key on a page therefore shares one section, however deep the control
                // is nested.
                TranslateControl(pageName, child);
            }
            if (control.ContextMenuStrip != null)
            {
                // Context menus are not part of Controls, so they are reached here. Their items
                // get the flat keys that TranslateMenuStrip builds, not the nested keys from
                // TranslateToolStripItems.
                TranslateMenuStrip(pageName, control.ContextMenuStrip);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object GetControlIndex(Control control)
        {
            return control.Parent?.Controls.IndexOf(control) ?? -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void TranslateToolStripItems(string pageName, ToolStripItemCollection items, string parentToolStripName)
        {
            if (items == null || string.IsNullOrEmpty(parentToolStripName)) 
                return;

            string baseSection = pageName + ".Controls";
            string tooltipSection = pageName + ".ControlTooltips";

            foreach (ToolStripItem item in items)
            {
                if (item == null) 
                    continue;

                // 翻譯Text：根據Name決定Key
                if (!string.IsNullOrEmpty(item.Name))
                {
                    // Keys nest under the strip name: item "fileItem" on "mainStrip" uses
                    // "mainStrip.fileItem.Text" in "<page>.Controls". Items without a Name keep
                    // their text.
                    string textKey = parentToolStripName + "." + item.Name + ".Text";
                    string translatedText = Translate(baseSection, textKey, item.Text);
                    // Equal text is not reassigned, and an empty result never blanks the item.
                    if (!string.IsNullOrEmpty(translatedText) && translatedText != item.Text)
                    {
                        Console.WriteLine("ToolStrip item " + textKey + " original: " + item.Text + ", translated: " + translatedText);
                        item.Text = translatedText.Replace("\\r\\n", "\r\n").Replace("_ValueTooltips", "");
                    }
                }

                // 翻譯ToolTipText
                if (!string.IsNullOrEmpty(item.ToolTipText) && !string.IsNullOrEmpty(item.Name))
                {
                    // Tooltips use the "<page>.ControlTooltips" section and are looked up only
                    // when the item already has a tooltip.
                    string tooltipKey = parentToolStripName + "." + item.Name + ".ToolTipText";
                    string translatedToolTip = Translate(tooltipSection, tooltipKey, item.ToolTipText);
                    if (!string.IsNullOrEmpty(translatedToolTip) && translatedToolTip != item.ToolTipText)
                    {
                        Console.WriteLine("ToolStrip item " + tooltipKey + " original: " + item.ToolTipText + ", translated: " + translatedToolTip);
                        item.ToolTipText = translatedToolTip.Replace("\\r\\n", "\r\n").Replace("_ValueTooltips", "");
                    }
                }
                else if (!string.IsNullOrEmpty(item.ToolTipText) && string.IsNullOrEmpty(item.Name))
                {
                    // An unnamed item is keyed by its Text at the time of the call; text "Open"
                    // gives "mainStrip.Text+Open.ToolTipText". Changing that text changes the key.
                    string tooltipKey = parentToolStripName + ".Text+" + item.Text + ".ToolTipText";
                    string translatedToolTip = Translate(tooltipSection, tooltipKey, item.ToolTipText);
                    if (!string.IsNullOrEmpty(translatedToolTip) && translatedToolTip != item.ToolTipText)
                    {
                        Console.WriteLine("Tooltip " + tooltipKey + " original: " + item.ToolTipText + ", translated: " + translatedToolTip);
                        item.ToolTipText = translatedToolTip.Replace("\\r\\n", "\r\n").Replace("_ValueTooltips", "");
                    }
                }

                // 遞迴翻譯子項
                if (item is ToolStripDropDownItem dropDownItem && dropDownItem.DropDownItems.Count > 0)
                {
                    // Sub-items nest under "<parent>.DropDownItems.<item name>", for example
                    // "mainStrip.DropDownItems.fileItem.openItem.Text". For an unnamed drop-down
                    // the segment is empty, so the name ends in a dot. This name is never empty,
                    // so the guard at the top never stops the recursion.
                    string newParentName = parentToolStripName + ".DropDownItems." + item.Name;
                    TranslateToolStripItems(pageName, dropDownItem.DropDownItems, newParentName);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TranslateRibbonControls(string pageName, Control ribbonControl)
        {
            if (ribbonControl == null) return;
            string baseSection = pageName + ".Controls";
            string toolTipSection = pageName + ".ControlTooltips";
            Console.WriteLine("Processing RibbonControl: " + ribbonControl.Name);

            try
            {
                // 1. 獲取最上層項（RibbonTabs）
                PropertyInfo ribbonTabsProp = ribbonControl.GetType().GetProperty("RibbonTabs");
                // Every level is found by reflection on property names. A ribbon type without
                // RibbonTabs is skipped with a console line instead of an error.
                if (ribbonTabsProp == null)
                {
                    Console.WriteLine("  RibbonControl does not have RibbonTabs property");
                    return;
                }

                IEnumerable ribbonTabs = ribbonTabsProp.GetValue(ribbonControl) as IEnumerable;
                // A null or non-IEnumerable value ends the walk. The same rule skips a tab without
                // Groups or a group without Children.
                if (ribbonTabs == null) return;

                // 遍歷所有層級
                foreach (object tab in ribbonTabs)
                {
                    // 翻譯RibbonTab的Text
                    TranslateSingleRibbonControl(pageName, tab, "RibbonTab", baseSection);

                    // 遍歷當前層級的Groups
                    Type tabType = tab.GetType();
                    PropertyInfo groupsProp = tabType.GetProperty("Groups");
                    if (groupsProp == null) continue;

                    IEnumerable groups = groupsProp.GetValue(tab) as IEnumerable;
                    if (groups == null) continue;

                    foreach (object group in groups)
                    {
                        // 翻譯RibbonTabGroup的Text
                        TranslateSingleRibbonControl(pageName, group, "RibbonTabGroup", baseSection);

                        // 遍歷當前層級的Children
                        Type groupType = group.GetType();
                        PropertyInfo childrenProp = groupType.GetProperty("Children");
                        if (childrenProp == null) continue;

                        IEnumerable children = childrenProp.GetValue(group) as IEnumerable;
                        if (children == null) continue;

                        foreach (object child in children)
                        {
                            // Only children whose runtime type is named RibbonButton are
                            // translated; other kinds are passed over.
                            if (child.GetType().Name == "RibbonButton")
                            {
                                // 翻譯RibbonButton的Text
                                TranslateSingleRibbonControl(pageName, child, "RibbonButton", baseSection);
                                // 翻譯RibbonButton的tooltip
                                TranslateRibbonButtonToolTip(pageName, child, toolTipSection);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception escaping the loops ends the whole walk, so later tabs stay
                // untranslated. Failures inside the two helpers are caught there and never reach
                // this point.
                Console.WriteLine("Error processing RibbonControl: " + ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void TranslateSingleRibbonControl(string pageName, object control, string controlType, string baseSection)
        {
            try
            {
                Type controlInstanceType = control.GetType();
                PropertyInfo textProp = controlInstanceType.GetProperty("Text");
                // Objects without a writable Text property, or with empty text, are left as they
                // are.
                if (textProp == null || !textProp.CanWrite) return;

                string originalText = textProp.GetValue(control)?.ToString() ?? "";
                if (string.IsNullOrEmpty(originalText)) return;

                string controlName = ControlHelper.GetRibbonControlName(control);
                // If GetRibbonControlName returns an empty string, the key is just ".Text".
                string key = controlName + ".Text";
                string translatedText = Translate(baseSection, key, originalText);

                if (!string.IsNullOrEmpty(translatedText) && translatedText != originalText)
                {
                    textProp.SetValue(control, translatedText);
                    Console.WriteLine(controlType + " " + key + " original: " + originalText + ", translated: " + translatedText);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error translating " + controlType + " text: " + ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void TranslateRibbonButtonToolTip(string pageName, object button, string toolTipSection)
        {
            try
            {
                Type buttonType = button.GetType();
                PropertyInfo tooltipProp = buttonType.GetProperty("TitleRibbonTips");
                if (tooltipProp == null || !tooltipProp.CanWrite) return;

                string originalTooltip = tooltipProp.GetValue(button)?.ToString() ?? "";
                if (string.IsNullOrEmpty(originalTooltip)) return;

                string buttonName = ControlHelper.GetRibbonControlName(button);
                string key;
                // Named buttons use "<name>.ToolTipText"; for the others, GetRibbonControlKey
                // supplies the prefix.
                if (!string.IsNullOrEmpty(buttonName))
                {
                    key = buttonName + ".ToolTipText";
                }
                else
                {
                    key = ControlHelper.GetRibbonControlKey(button) + ".ToolTipText";
                }

                string translatedTooltip = Translate(toolTipSection, key, originalTooltip);
                if (!string.IsNullOrEmpty(translatedTooltip) && translatedTooltip != originalTooltip)
                {
                    tooltipProp.SetValue(button, translatedTooltip);
                    Console.WriteLine("RibbonButton tooltip " + key + " original: " + originalTooltip + ", translated: " + translatedTooltip);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error translating RibbonButton tooltip: " + ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TranslateMenuStrip(string pageName, ToolStrip menu)
        {
            if (menu == null) 
                return;

            string baseSection = pageName + ".Controls";
            foreach (ToolStripItem item in menu.Items)
            {
                // Only ToolStripMenuItem entries are handled. Separators and other item kinds are
                // skipped, and so are any sub-items under them.
                if (item is ToolStripMenuItem menuItem)
                {
                    if (!string.IsNullOrEmpty(menuItem.Name))
                    {
                        // Keys are flat: a named item uses "<name>.Text" in "<page>.Controls" at
                        // any depth, so two items with the same Name share one entry.
                        string key = menuItem.Name + ".Text";
                        string translatedText = Translate(baseSection, key, menuItem.Text);
                        if (!string.IsNullOrEmpty(translatedText))
                        {
                            menuItem.Text = translatedText;
                        }
                    }
                    if (menuItem.DropDownItems.Count > 0)
                    {
                        // The drop-down is itself a ToolStrip, so this same method walks it.
                        // Unnamed items are not translated, but their sub-menus still are.
                        TranslateMenuStrip(pageName, menuItem.DropDown);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshPropertyGrid(PropertyGrid propertyGrid)
        {
            if (propertyGrid.SelectedObject == null) 
                return;

            object selected = propertyGrid.SelectedObject;
            // Clearing and restoring the selection rebuilds the rows, and Refresh repaints them.
            // Unlike RefreshAllPropertyGrids, this handles one grid, raises no event and needs a
            // non-null grid.
            propertyGrid.SelectedObject = null;
            propertyGrid.SelectedObject = selected;
            propertyGrid.Refresh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TranslateEnumProperties(string pageName, object target)
        {
            if (target == null) return;
            Type type = target.GetType();
            // Properties are read through TypeDescriptor, so a provider added by
            // RegisterTypeForLocalization also shapes this list.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(type);
            foreach (PropertyDescriptor pd in properties)
            {
                if (pd.PropertyType.IsEnum)
                {
                    // The attribute records only the converter's type, so this object is built
                    // only to supply that type. The attribute is attached to the enum type itself,
                    // so it applies wherever that enum is shown, not only on target.
                    TypeConverter converter = new LocalizedEnumConverter(pd.PropertyType, pageName);
                    TypeDescriptor.AddAttributes(pd.PropertyType, new Attribute[] { new TypeConverterAttribute(converter.GetType()) });
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TranslateToolTips(string pageName, ToolTip toolTip, Control control)
        {
            if (control == null || toolTip == null) 
                return;

            // The key is "<name>.ToolTip" in "<page>.ControlTooltips", a different suffix from the
            // ".ToolTipText" keys that tool strip items use.
            string baseSection = pageName + ".ControlTooltips";
            if (!string.IsNullOrEmpty(control.Name))
            {
                string key = control.Name + ".ToolTip";
                // The current tooltip is the default. For a control with no tooltip and no entry,
                // the result is empty and SetToolTip is not called.
                string translatedToolTip = Translate(baseSection, key, toolTip.GetToolTip(control));
                if (!string.IsNullOrEmpty(translatedToolTip))
                {
                     toolTip.SetToolTip(control, translatedToolTip);
                }
            }

            // Every descendant is visited. Unnamed controls get no lookup, but their children are
            // still searched.
            foreach (Control child in control.Controls)
            {
                TranslateToolTips(pageName, toolTip, child);
            }
        }
    }
}
