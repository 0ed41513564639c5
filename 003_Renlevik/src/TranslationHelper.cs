/*
 * Lets Windows Forms UI be shown in another language by looking up text through LanguageManager
 * under keys built from a page name. The attributes pair a property name with a display name, a
 * description or a set of attributes. LocalizedEnumConverter turns enum values into translated
 * strings and back. TranslatableForm walks its controls when its handle is created or when it
 * loads, and translates the title, controls, context menus, tooltips, PropertyGrid contents and
 * DataGridView headers in one pass. The _translationsApplied flag keeps that first pass to one
 * run. A LanguageChanged subscription is added in Load and removed in Closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Renlevik
{
    /// <summary>
    /// Holds a property name beside the display text kept by DisplayNameAttribute, and exposes it
    /// read-only through PropertyName.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NamedDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Hidden from the debugger's variable view, so only PropertyName shows when an instance is
        /// inspected.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _propertyName;

        public string PropertyName => _propertyName;

        public NamedDisplayNameAttribute(string propertyName, string displayName)
            : base(displayName)
        {
            _propertyName = propertyName;
        }
    }

    /// <summary>
    /// Holds a property name beside the description text kept by DescriptionAttribute, and exposes
    /// it read-only through PropertyName.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NamedDescriptionAttribute : DescriptionAttribute
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _propertyName;

        public string PropertyName => _propertyName;

        public NamedDescriptionAttribute(string propertyName, string description)
            : base(description)
        {
            _propertyName = propertyName;
        }
    }

    /// <summary>
    /// AllowMultiple lets one class carry several of these, for example one per property name, each
    /// with its own attribute array.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AttributeProviderAttribute : Attribute
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _propertyName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Attribute[] _attributes;

        public string PropertyName => _propertyName;
        public Attribute[] Attributes => _attributes;

        public AttributeProviderAttribute(string propertyName, Attribute[] attributes)
        {
            _propertyName = propertyName;
            // The array is stored as passed, so later changes the caller makes to its elements
            // show through Attributes.
            _attributes = attributes;
        }
    }

    /// <summary>
    /// Shows enum values as translated strings and maps translated strings back to enum values.
    /// </summary>
    public class LocalizedEnumConverter : EnumConverter
    {
        private readonly string _pageName;
        private readonly string _enumName;

        public LocalizedEnumConverter(Type type, string pageName) : base(type)
        {
            _pageName = pageName;
            // Only the simple type name is used, without the namespace, so two enums with the same
            // name under one page name share one translation section.
            _enumName = type.Name;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null)
            {
                // Example: page "Main" and enum Color with Red = 1 give section "Main.Enums.Color"
                // and item "1", with "Red" passed as the third argument.
                string translationKey = _pageName + ".Enums." + _enumName;
                // The translation item key is the enum's underlying number, so renaming an enum
                // member keeps its translation but renumbering it does not.
                string itemKey = Convert.ToInt64(value).ToString();
                return LanguageManager.Translate(translationKey, itemKey, value.ToString());
            }

            // Null values and destination types other than string are handled by EnumConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Translates every member in turn and compares the result with the incoming string by
        /// exact, case-sensitive equality. If two members translate to the same text, the one
        /// Enum.GetValues yields first is returned.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string stringValue)
            {
                foreach (var enumValue in Enum.GetValues(EnumType))
                {
                    string translationKey = _pageName + ".Enums." + _enumName;
                    string itemKey = Convert.ToInt64(enumValue).ToString();
                    string translatedValue = LanguageManager.Translate(translationKey, itemKey, enumValue.ToString());

                    if (stringValue == translatedValue)
                    {
                        return enumValue;
                    }
                }
            }

            // When no translation matches, or the value is not a string, EnumConverter's own
            // conversion runs on the input.
            return base.ConvertFrom(context, culture, value);
        }
    }

    public static class TranslationHelper
    {
        /// <summary>
        /// Keyed by type, so it can hold at most one provider for each type.
        /// </summary>
        private static readonly Dictionary<Type, DynamicTypeDescriptionProvider> _registeredProviders = new Dictionary<Type, DynamicTypeDescriptionProvider>();

        /// <summary>
        /// Recursively translates the Text of each ToolStripMenuItem under section pageName +
        /// ".MenuStrip", using item key Name + ".Text". Other item kinds, such as separators, are
        /// skipped along with anything under them. Text is replaced only when the lookup returns a
        /// non-empty string.
        /// </summary>
        private static void ApplyMenuStripTranslation(ToolStrip menu, string pageName)
        {
            if (menu == null) return;

            foreach (ToolStripItem item in menu.Items)
            {
                if (item is ToolStripMenuItem menuItem)
                {
                    string translationKey = pageName + ".MenuStrip";
                    string itemKey = menuItem.Name + ".Text";

                    string translatedText = LanguageManager.Translate(translationKey, itemKey, menuItem.Text);
                    if (!string.IsNullOrEmpty(translatedText))
                    {
                        menuItem.Text = translatedText;
                    }

                    if (menuItem.DropDownItems.Count > 0)
                    {
                        ApplyMenuStripTranslation(menuItem.DropDown, pageName);
                    }
                }
            }
        }

        /// <summary>
        /// Registers the selected object's type for localization, then sets SelectedObject to null
        /// and back. This makes the grid rebuild its rows from the type descriptors so the
        /// registration takes effect. An empty selection returns early, but a null propertyGrid is
        /// not checked.
        /// </summary>
        public static void ApplyPropertyGridTranslation(PropertyGrid propertyGrid, string pageName)
        {
            if (propertyGrid.SelectedObject == null) return;

            object selectedObject = propertyGrid.SelectedObject;
            Type selectedType = selectedObject.GetType();

            LanguageManager.RegisterTypeForLocalization(selectedType, pageName);

            propertyGrid.SelectedObject = null;
            propertyGrid.SelectedObject = selectedObject;
        }
    }

    /// <summary>
    /// Base form that translates itself and its child controls, and refreshes property grids when
    /// the language changes.
    /// </summary>
    public class TranslatableForm : Form
    {
        /// <summary>
        /// Null until set, in which case PageName falls back to the form's Name.
        /// </summary>
        private string _pageName;
        /// <summary>
        /// Set after the first full pass, so whichever of HandleCreated or Load runs first does the
        /// work and the other skips it.
        /// </summary>
        private bool _translationsApplied;
        private ToolTip _autoDiscoveredToolTip;

        /// <summary>
        /// Grids whose DataBindingComplete is hooked; used to avoid hooking a grid twice and to
        /// unhook them in Dispose.
        /// </summary>
        private List<DataGridView> _monitoredDataGridViews;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual string PageName
        {
            // Example: a form named "OptionsForm" with no page name set translates its title under
            // section "OptionsForm.Form".
            get => _pageName ?? Name;
            set => _pageName = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected ToolTip AutoDiscoveredToolTip
        {
            get => _autoDiscoveredToolTip;
            private set => _autoDiscoveredToolTip = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected virtual bool ApplyTranslationImmediately => true;

        public TranslatableForm()
        {
            _translationsApplied = false;
            _monitoredDataGridViews = new List<DataGridView>();

            Load += TranslatableForm_Load;
            Closed += TranslatableForm_Closed;
            HandleCreated += TranslatableForm_HandleCreated;
        }

        /// <summary>
        /// HandleCreated is raised before Load on first show, so text is translated before the form
        /// is painted. The flag also stops a recreated handle from repeating the pass.
        /// </summary>
        private void TranslatableForm_HandleCreated(object sender, EventArgs e)
        {
            if (ApplyTranslationImmediately && !_translationsApplied && !DesignMode)
            {
                ApplyTranslationsImmediate();
                _translationsApplied = true;
            }
        }

        /// <summary>
        /// Fallback for when immediate translation is turned off. The subscription made here is to
        /// a static event, which keeps the form reachable until Closed removes the handler.
        /// </summary>
        private void TranslatableForm_Load(object sender, EventArgs e)
        {
            if (!_translationsApplied && !DesignMode)
            {
                ApplyTranslationsImmediate();
                _translationsApplied = true;
            }

            LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        private void TranslatableForm_Closed(object sender, EventArgs e)
        {
            LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
            // Disposes the tooltip found by discovery, which may be the same instance the
            // designer's components container holds.
            AutoDiscoveredToolTip?.Dispose();
        }

        /// <summary>
        /// Runs ApplyTranslations rather than the full immediate pass. In the base class that only
        /// rediscovers a missing tooltip and refreshes property grids. The IsDisposed check skips
        /// events that arrive after the form is gone.
        /// </summary>
        private void LanguageManager_LanguageChanged()
        {
            if (!IsDisposed)
            {
                ApplyTranslations();
                Refresh();
            }
        }

        /// <summary>
        /// Looks for a ToolTip in three places in order: instance fields, then readable properties,
        /// then the "components" container. The first non-null one found wins. Fields and
        /// properties must have the exact type ToolTip, while the container step also accepts
        /// subclasses. Reflection does not guarantee member order, so on a form with several
        /// tooltips the one chosen is not fixed.
        /// </summary>
        private void AutoDiscoverToolTip()
        {
            if (DesignMode) return;

            try
            {
                var fields = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.FieldType == typeof(ToolTip));

                foreach (var field in fields)
                {
                    if (field.GetValue(this) is ToolTip toolTip)
                    {
                        AutoDiscoveredToolTip = toolTip;
                        Console.WriteLine("[DEBUG] Auto-discovered ToolTip from field: " + field.Name);
                        break;
                    }
                }

                if (AutoDiscoveredToolTip != null) return;

                var properties = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(p => p.PropertyType == typeof(ToolTip) && p.CanRead);

                foreach (var property in properties)
                {
                    if (property.GetValue(this) is ToolTip toolTip)
                    {
                        AutoDiscoveredToolTip = toolTip;
                        Console.WriteLine("[DEBUG] Auto-discovered ToolTip from property: " + property.Name);
                        break;
                    }
                }

                if (AutoDiscoveredToolTip != null) return;

                // "components" is the private IContainer field the Windows Forms designer
                // generates.
                var componentsField = GetType().GetField("components", BindingFlags.Instance | BindingFlags.NonPublic);
                if (componentsField != null)
                {
                    var components = componentsField.GetValue(this) as IContainer;
                    if (components != null)
                    {
                        foreach (var component in components.Components)
                        {
                            if (component is ToolTip toolTip)
                            {
                                AutoDiscoveredToolTip = toolTip;
                                Console.WriteLine("[DEBUG] Auto-discovered ToolTip from components");
                                break;
                            }
                        }
                    }
                }

                if (AutoDiscoveredToolTip == null)
                {
                    Console.WriteLine("[DEBUG] No ToolTip found for auto-discovery");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[ERROR] Error in AutoDiscoverToolTip: " + ex.Message);
            }
        }

        /// <summary>
        /// Discovery comes first so the tooltip is known before TranslateToolTips needs it, and
        /// property grids are refreshed last, after all control text is set.
        /// </summary>
        protected virtual void ApplyTranslationsImmediate()
        {
            if (DesignMode) return;

            // Read once so every step in this pass uses the same section name.
            string pageName = PageName;

            AutoDiscoverToolTip();

            TranslateFormTitleImmediate(pageName);
            TranslateAllControlsImmediate(pageName);

            if (AutoDiscoveredToolTip != null)
            {
                Console.WriteLine("[DEBUG] Translating ToolTip for page: " + pageName);
                LanguageManager.TranslateToolTips(pageName, AutoDiscoveredToolTip, this);
            }
            else
            {
                Console.WriteLine("[DEBUG] No ToolTip found to translate");
            }

            RefreshPropertyGridsImmediate(pageName);

            Console.WriteLine("[DEBUG] Translated form: " + Name + " with text: " + Text + " for page: ");
        }


        /// <summary>
        /// First tries item key Name + ".Text" under pageName + ".Form". If that gives nothing new,
        /// it tries pageName + ".Text". Example: form "MainForm" on page "Main" tries
        /// "MainForm.Text", then "Main.Text", both in section "Main.Form". Text is assigned only
        /// when the result is non-empty and different.
        /// </summary>
        private void TranslateFormTitleImmediate(string pageName)
        {
            try
            {
                string translationKey = pageName + ".Form";
                string itemKey = Name + ".Text";
                string translatedText = LanguageManager.Translate(translationKey, itemKey, Text);

                if (string.IsNullOrEmpty(translatedText) || translatedText == Text)
                {
                    itemKey = pageName + ".Text";
                    translatedText = LanguageManager.Translate(translationKey, itemKey, Text);
                }

                if (!string.IsNullOrEmpty(translatedText) && translatedText != Text)
                {
                    Text = translatedText;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[ERROR] Error translating form title: " + ex.Message);
            }
        }

        /// <summary>
        /// Depth-first walk using an explicit stack, starting with the form itself. An exception
        /// stops the rest of the walk and is only logged.
        /// </summary>
        private void TranslateAllControlsImmediate(string pageName)
        {
            try
            {
                var controlsToProcess = new Stack<Control>();
                controlsToProcess.Push(this);

                while (controlsToProcess.Count > 0)
                {
                    var currentControl = controlsToProcess.Pop();

                    // Each control is translated on its own; the stack supplies the descent into
                    // children.
                    LanguageManager.TranslateControl(pageName, currentControl);

                    if (currentControl is DataGridView dgv)
                    {
                        MonitorDataGridViewForTranslation(dgv, pageName);
                    }

                    foreach (Control childControl in currentControl.Controls)
                    {
                        controlsToProcess.Push(childControl);
                    }

                    if (currentControl.ContextMenuStrip != null)
                    {
                        // A context menu shared by several controls is translated once for each
                        // control that owns it.
                        LanguageManager.TranslateMenuStrip(pageName, currentControl.ContextMenuStrip);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[ERROR] Error translating controls: " + ex.Message);
            }
        }

        private void MonitorDataGridViewForTranslation(DataGridView dgv, string pageName)
        {
            // A grid already in the list keeps the page name stored in its Tag at first
            // monitoring, even after the page name changes.
            if (_monitoredDataGridViews.Contains(dgv)) return;

            // Removing before adding keeps the grid's handler list free of duplicates even if the
            // grid was hooked elsewhere.
            dgv.DataBindingComplete -= DataGridView_DataBindingComplete;
            dgv.DataBindingComplete += DataGridView_DataBindingComplete;

            // Replaces any existing Tag. The binding handler only translates grids whose Tag is a
            // string.
            dgv.Tag = pageName;

            _monitoredDataGridViews.Add(dgv);

            Console.WriteLine("[DEBUG] Monitoring DataGridView for translation: " + dgv.Name);
        }

        /// <summary>
        /// Translates headers of named columns under section pageName + ".Controls". Example: grid
        /// "ordersGrid" with column "Qty" uses item "ordersGrid.Column.Qty.HeaderText". Columns
        /// with no name are skipped. The event args are never read.
        /// </summary>
        private void DataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv != null && dgv.Tag is string pageName)
            {
                Console.WriteLine("[DEBUG] DataGridView auto-translation: " + dgv.Name);

                foreach (DataGridViewColumn column in dgv.Columns)
                {
                    if (!string.IsNullOrEmpty(column.Name))
                    {
                        string itemKey = dgv.Name + ".Column." + column.Name + ".HeaderText";
                        string translatedHeader = LanguageManager.Translate(pageName + ".Controls", itemKey, column.HeaderText);

                        if (!string.IsNullOrEmpty(translatedHeader) && translatedHeader != column.HeaderText)
                        {
                            Console.WriteLine("[DEBUG] Auto-translated column header: " + itemKey + " = " + translatedHeader);
                            column.HeaderText = translatedHeader;
                        }
                    }
                }

                dgv.Refresh();
            }
        }

        /// <summary>
        /// Reruns the header translation for each live grid whose Tag is still a string. Passing
        /// null event args works because the handler does not use them.
        /// </summary>
        public void ForceRetranslateDataGridViews()
        {
            foreach (DataGridView dgv in _monitoredDataGridViews)
            {
                if (!dgv.IsDisposed && dgv.Tag is string)
                {
                    DataGridView_DataBindingComplete(dgv, null);
                }
            }
        }

        /// <summary>
        /// Unhooks the binding handler from grids not yet disposed before the form itself is
        /// disposed, then empties the list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (DataGridView dgv in _monitoredDataGridViews)
                {
                    if (!dgv.IsDisposed)
                    {
                        dgv.DataBindingComplete -= DataGridView_DataBindingComplete;
                    }
                }
                _monitoredDataGridViews.Clear();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Recursive menu translation like TranslationHelper's. It skips items with no Name,
        /// assigns text only when it changes, and logs any exception instead of throwing.
        /// </summary>
        private void TranslateMenuStripImmediate(ToolStrip menu, string pageName)
        {
            if (menu == null) return;

            try
            {
                string translationKey = pageName + ".MenuStrip";

                foreach (ToolStripItem item in menu.Items)
                {
                    if (item is ToolStripMenuItem menuItem)
                    {
                        if (!string.IsNullOrEmpty(menuItem.Name))
                        {
                            string itemKey = menuItem.Name + ".Text";
                            string translatedText = LanguageManager.Translate(translationKey, itemKey, menuItem.Text);

                            if (!string.IsNullOrEmpty(translatedText) && translatedText != menuItem.Text)
                            {
                                menuItem.Text = translatedText;
                            }
                        }

                        if (menuItem.DropDownItems.Count > 0)
                        {
                            TranslateMenuStripImmediate(menuItem.DropDown, pageName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[ERROR] Error translating menu strip: " + ex.Message);
            }
        }

        /// <summary>
        /// Lighter pass used on language change: it discovers a tooltip only if none is known yet,
        /// then refreshes property grids.
        /// </summary>
        protected virtual void ApplyTranslations()
        {
            if (DesignMode) return;

            string pageName = PageName;

            if (AutoDiscoveredToolTip == null)
            {
                AutoDiscoverToolTip();
            }

            RefreshPropertyGrids(this, pageName);
        }

        /// <summary>
        /// Iterative walk. Each grid has its own try block, so a failure in one grid does not stop
        /// the others from refreshing.
        /// </summary>
        private void RefreshPropertyGridsImmediate(string pageName)
        {
            var controlsToProcess = new Stack<Control>();
            controlsToProcess.Push(this);

            while (controlsToProcess.Count > 0)
            {
                var currentControl = controlsToProcess.Pop();

                if (currentControl is PropertyGrid propertyGrid && propertyGrid.SelectedObject != null)
                {
                    try
                    {
                        Type selectedType = propertyGrid.SelectedObject.GetType();
                        LanguageManager.RegisterTypeForLocalization(selectedType, pageName);

                        object selectedObject = propertyGrid.SelectedObject;
                        propertyGrid.SelectedObject = null;
                        propertyGrid.SelectedObject = selectedObject;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("[ERROR] Error refreshing PropertyGrid: " + ex.Message);
                    }
                }

                foreach (Control childControl in currentControl.Controls)
                {
                    controlsToProcess.Push(childControl);
                }
            }
        }

        /// <summary>
        /// Recursive walk over the children of parent, descending only into controls with
        /// HasChildren. The parent control itself is not checked.
        /// </summary>
        private void RefreshPropertyGrids(Control parent, string pageName)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is PropertyGrid propertyGrid && propertyGrid.SelectedObject != null)
                {
                    try
                    {
                        Type selectedType = propertyGrid.SelectedObject.GetType();
                        LanguageManager.RegisterTypeForLocalization(selectedType, pageName);
                        // The helper registers the type again and reselects the object, which
                        // rebuilds the grid's rows.
                        TranslationHelper.ApplyPropertyGridTranslation(propertyGrid, pageName);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("[ERROR] Error refreshing PropertyGrid: " + ex.Message);
                    }
                }

                if (control.HasChildren)
                {
                    RefreshPropertyGrids(control, pageName);
                }
            }
        }

        /// <summary>
        /// Runs the full pass whatever the state of _translationsApplied, which it leaves
        /// unchanged, then repaints.
        /// </summary>
        public void ForceRetranslate()
        {
            ApplyTranslationsImmediate();
            Refresh();
        }

        /// <summary>
        /// Setting null brings back the fallback to Name. Unlike ForceRetranslate, this does not
        /// call Refresh.
        /// </summary>
        public void SetPageNameAndRetranslate(string pageName)
        {
            _pageName = pageName;
            ApplyTranslationsImmediate();
        }

        /// <summary>
        /// Reports the effective page name, current title and whether the first pass has run.
        /// </summary>
        public string GetTranslationStatus()
        {
            return string.Format("[DEBUG] PageName: {0}, Text: {1}, Translated: {2}",
                PageName, Text, _translationsApplied);
        }
    }
}
