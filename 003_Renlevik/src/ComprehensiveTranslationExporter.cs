/*
 * Collects the user-visible strings of WinForms forms found in the running assembly and a set of
 * sibling DLLs, and writes them to an INI file picked by the user. ExportAllControlsToIni runs
 * three discovery passes in a fixed order: live form instances, reflection over control fields,
 * then regex scans of *.Designer.cs files. Each pass adds pages to the shared _groupedPageData
 * map, and a later pass skips any page key that is already present. A page is a dictionary with
 * five OrderedDictionary buckets (Controls, DataGridViews, ListViews, TabControls, ToolTips) and a
 * "_Source" tag; it can also hold Class and Enums entries. ExportToFile then writes every page as
 * an INI section, with pages sorted by key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Specialized;
using OfficeToolStrip;
using System.Text.RegularExpressions;
using System.Linq;

namespace Renlevik
{
    /// <summary>
    /// An instance holds state between calls only in _groupedPageData, which ExportAllControlsToIni
    /// clears at its start. Because the export shows a SaveFileDialog and message boxes and creates
    /// real form instances, it has to run on a thread that can host WinForms UI, which means an STA
    /// thread.
    /// </summary>
    public class ComprehensiveTranslationExporter
    {
        // 按页面存储分组数据
        private readonly Dictionary<string, Dictionary<string, object>> _groupedPageData = new Dictionary<string, Dictionary<string, object>>();

        // 需要排除的特定类型集合
        private static readonly List<Type> _redundantContainerTypes = new List<Type>
        {
            typeof(ContainerControl)  // 排除所有 ContainerControl 及其派生类
        };

        /// <summary>
        /// 主导出方法 - 导出所有窗体中的控件文本,设置工具提示,类属性和枚举值
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ExportAllControlsToIni()
        {
            // The order of the steps matters. Pass one records pages from live forms. Passes two
            // and three then add only keys that are still missing, so a page found by an earlier
            // pass keeps the earlier data. Nothing is written until every pass has finished and
            // the user has picked a file.
            try
            {
                // 获取与本DLL关联的所有程序集路径
                List<string> relatedAssemblyPaths = GetRelatedAssemblyPaths();

                Console.WriteLine("===== Start discovering all forms =====");
                // Clearing here means each export starts from an empty page set. If entries from
                // an earlier call on the same instance were left in place, the later passes would
                // treat those keys as already processed and skip fresh data for them.
                _groupedPageData.Clear();

                // 第一步：通过创建实例来发现常规窗体和控件
                Console.WriteLine("===== Start discovering all forms and controls =====");
                // Each entry maps a page key to a tuple: the live form, a Type slot that this pass
                // always sets to null, and the form's ToolTip. The forms stay alive until their
                // texts have been collected and are disposed right after that.
                Dictionary<string, Tuple<Control, Type, ToolTip>> pageInfo = DiscoverAllFormsAndControls(relatedAssemblyPaths);
                if (pageInfo.Count > 0)
                {
                    // ProcessNormalPages copies only pages that produced at least one control text
                    // or tooltip. A form that is discovered but has no data still counts toward
                    // the "Normal forms" figure logged later.
                    ProcessNormalPages(pageInfo, "normal");
                }
                // 窗体只用于收集文本，收集完即释放
                foreach (var page in pageInfo.Values) page.Item1.Dispose();

                // 第二步：通过反射发现尚未处理的窗体（如构造函数中抛出异常的窗体）
                Console.WriteLine("===== Start discovering forms via reflection =====");
                // This pass must run after ProcessNormalPages has filled _groupedPageData, because
                // DiscoverFormsViaReflection skips types whose name is already a key there. Keys
                // here are type names, while pass one uses the form's Name when it is set.
                Dictionary<string, Dictionary<string, object>> reflectedPages = DiscoverFormsViaReflection(relatedAssemblyPaths);
                if (reflectedPages.Count > 0)
                {
                    // Reflection pages are stored only under keys still missing after pass one,
                    // and ProcessReflectionPages changes their "_Source" tag to "reflection".
                    ProcessReflectionPages(reflectedPages, "reflection");
                }

                // 第三步：通过设计器文件发现控件
                Console.WriteLine("===== Start discovering forms via designer files =====");
                // Designer pages are keyed by file name with a trailing "Form" removed, so
                // "MainForm.Designer.cs" gives "Main". That key is distinct from step one's key
                // for the same form unless those names happen to match.
                Dictionary<string, Dictionary<string, object>> designerPages = DiscoverFormsViaDesignerFiles();
                if (designerPages.Count > 0)
                {
                    // Designer pages go into _groupedPageData only under keys that neither earlier
                    // pass used.
                    ProcessDesignerPages(designerPages, "designer");
                }

                // The first three counts give how many pages each pass discovered. The last gives
                // how many pages were actually kept, so the total can be lower than their sum when
                // pages were empty or were skipped as duplicates.
                Console.WriteLine("===== All form discovery completed =====");
                Console.WriteLine($"Normal forms: {pageInfo.Count}");
                Console.WriteLine($"Reflection discovered: {reflectedPages.Count}");
                Console.WriteLine($"Designer file discovered: {designerPages.Count}");
                Console.WriteLine($"Total pages: {_groupedPageData.Count}");

                // The using block disposes the dialog after the export, on both the OK path and
                // the cancel path.
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Filter = "INI Files (*.ini)|*.ini|All Files (*.*)|*.*";
                    // Only the suggested name is set; the user can save anywhere. The filter lets
                    // any extension through via "All Files".
                    saveFileDialog.FileName = "Eco8.Language.STE.ini";

                    // If the user cancels, no file is written and no message is shown. The
                    // collected pages stay in _groupedPageData until the next call clears them.
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // ExportToFile opens the chosen file with append set to false, so an
                        // existing file is replaced.
                        ExportToFile(saveFileDialog.FileName);
                        MessageBox.Show(
                            $"✅ Export successful!\n\nTotal {_groupedPageData.Count} top-level pages exported.",
                            "Operation Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures inside single assemblies, forms, fields and designer files are caught
                // and logged further down. What reaches this handler is mostly an error from the
                // dialog, from writing the file, or from a cast on a page dictionary that has the
                // wrong shape.
                MessageBox.Show("❌ Error occurred: " + ex.Message, "Operation Failed",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 处理通过设计器文件发现的窗体
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessDesignerPages(Dictionary<string, Dictionary<string, object>> designerPages, string source)
        {
            // Copies designer-parsed pages into _groupedPageData and changes each one's "_Source"
            // from "designer_file" to the source argument. The page dictionaries are stored as
            // they are, not copied.
            foreach (var kvp in designerPages)
            {
                string formName = kvp.Key;
                Dictionary<string, object> formData = kvp.Value;

                // A key set by pass one or pass two takes priority, so the designer data for that
                // page is dropped entirely rather than merged in.
                if (_groupedPageData.ContainsKey(formName))
                {
                    Console.WriteLine($"Skip already processed form: {formName}");
                    continue;
                }

                // 添加来源信息
                formData["_Source"] = source;

                // Both casts need the page to contain "Controls" and "ToolTips" buckets. A page
                // built without them would throw KeyNotFoundException here, and that exception
                // ends the whole export through the outer catch.
                int totalControls = ((OrderedDictionary)formData["Controls"]).Count;
                int totalToolTips = ((OrderedDictionary)formData["ToolTips"]).Count;

                // Only the Controls and ToolTips counts decide whether a page is kept. A page
                // whose only entries are DataGridView, ListView or TabControl entries is dropped.
                if (totalControls > 0 || totalToolTips > 0)
                {
                    _groupedPageData[formName] = formData;
                    Console.WriteLine($"Form processed: {formName}, Controls: {totalControls}, ToolTips: {totalToolTips}");
                }
            }
        }

        /// <summary>
        /// 处理反射发现的窗体
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessReflectionPages(Dictionary<string, Dictionary<string, object>> reflectionPages, string source)
        {
            // Works like ProcessDesignerPages: the page is kept under its type-name key only when
            // the key is still free and it holds at least one control text or tooltip. Its
            // "_Source" changes from "reflection_analysis" to the source argument.
            foreach (var kvp in reflectionPages)
            {
                string formName = kvp.Key;
                Dictionary<string, object> formData = kvp.Value;

                if (_groupedPageData.ContainsKey(formName))
                {
                    Console.WriteLine($"Skip already processed form: {formName}");
                    continue;
                }

                formData["_Source"] = source;

                int totalControls = ((OrderedDictionary)formData["Controls"]).Count;
                int totalToolTips = ((OrderedDictionary)formData["ToolTips"]).Count;

                if (totalControls > 0 || totalToolTips > 0)
                {
                    _groupedPageData[formName] = formData;
                    Console.WriteLine($"Reflection discovered form processed: {formName}, Controls: {totalControls}, ToolTips: {totalToolTips}");
                }
            }
        }

        /// <summary>
        /// 处理正常实例化的窗体
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessNormalPages(Dictionary<string, Tuple<Control, Type, ToolTip>> pageInfo, string source)
        {
            // Builds a fresh page dictionary for each live form, fills it from the control tree
            // and the form's ToolTip, and keeps it only when it has at least one control text or
            // tooltip.
            foreach (var kvp in pageInfo)
            {
                string formName = kvp.Key;
                Control formInstance = kvp.Value.Item1;
                // Item2, the Type slot, is not read here. Item3 comes from GetFormToolTip, which
                // returns an empty ToolTip instead of null for a non-null form, so the null check
                // below normally passes.
                ToolTip formToolTip = kvp.Value.Item3;

                Console.WriteLine($"Processing control: {formName}");

                // 创建新的数据结构
                Dictionary<string, object> pageData = new Dictionary<string, object>
                {
                    ["Controls"] = new OrderedDictionary(),
                    ["DataGridViews"] = new OrderedDictionary(),
                    ["ListViews"] = new OrderedDictionary(),
                    ["TabControls"] = new OrderedDictionary(),
                    ["ToolTips"] = new OrderedDictionary(),
                    ["_Source"] = source
                };

                // 收集控件文本
                if (formInstance != null)
                {
                    // Fills the Controls, DataGridViews, ListViews and TabControls buckets by
                    // walking the form's control tree. The ToolTips bucket is left for the
                    // separate tooltip walk below.
                    CollectControlTextsRecursive(formInstance, pageData);

                    // 直接收集ToolTips
                    if (formToolTip != null)
                    {
                        OrderedDictionary toolTips = (OrderedDictionary)pageData["ToolTips"];
                        // The tooltip walk writes keys such as "btnOk.ToolTip" into the same
                        // bucket object that pageData holds, so no copy back is needed.
                        CollectAllControlToolTips(formInstance, formToolTip, toolTips);
                    }

                    // 检查是否收集到数据
                    int controlCount = ((OrderedDictionary)pageData["Controls"]).Count;
                    int toolTipCount = ((OrderedDictionary)pageData["ToolTips"]).Count;

                    // DataGridView, ListView and TabControl entries alone do not keep a page; only
                    // the Controls and ToolTips counts are checked.
                    if (controlCount > 0 || toolTipCount > 0)
                    {
                        // The indexer overwrites an entry with the same key. Since
                        // _groupedPageData was cleared at the start of the export, this pass sets
                        // the keys first.
                        _groupedPageData[formName] = pageData;
                        Console.WriteLine($"Control processed successfully: {formName}, Controls: {controlCount}, ToolTips: {toolTipCount}");
                    }
                    else
                    {
                        Console.WriteLine($"Control has no data: {formName}");
                    }
                }
            }
        }

        /// <summary>
/// 触发窗体的 Load 事件以确保所有控件都已初始化
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void TriggerFormLoadEvent(Form form, string formKey)
{
    // Calls the protected Form.OnLoad through reflection. This raises the form's Load handlers
    // without showing the form, so controls created in those handlers exist before collection.
    if (form == null) return;

    try
    {
        // 使用反射调用 OnLoad 方法
        MethodInfo onLoadMethod = typeof(Form).GetMethod("OnLoad",
            BindingFlags.NonPublic | BindingFlags.Instance,
            null,
            new Type[] { typeof(EventArgs) },
            null);

        if (onLoadMethod != null)
        {
            // Exceptions thrown inside Load handlers arrive wrapped in TargetInvocationException,
            // and the first catch logs their inner message. The form is used afterwards in
            // whatever state the handlers left it.
            onLoadMethod.Invoke(form, new object[] { EventArgs.Empty });
            Console.WriteLine($"  Triggered OnLoad for: {formKey}");
        }
        else
        {
            // This branch only logs; no other way of raising Load is tried.
            Console.WriteLine($"  OnLoad method not found for: {formKey}, trying Load event");
        }
    }
    catch (TargetInvocationException ex)
    {
        Console.WriteLine($"  ⚠ Error triggering OnLoad for {formKey}: {ex.InnerException?.Message}");
    }
    catch (Exception ex)
    {
        Console.WriteLine($"  ⚠ Error triggering OnLoad for {formKey}: {ex.Message}");
    }
}

        /// <summary>
        /// 确保所有控件都已创建和初始化（递归）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EnsureAllControlsLoaded(Control parent)
        {
            // Walks the control tree depth first and calls CreateControl on each child so that
            // handles exist. An exception on one child is swallowed so its siblings are still
            // visited, but that child's own descendants are skipped, because the recursion sits
            // inside the same try.
            if (parent == null) return;

            foreach (Control child in parent.Controls)
            {
                try
                {
                    // 确保控件句柄已创建
                    child.CreateControl();

                    // 递归处理子控件
                    if (child.HasChildren)
                    {
                        // HasChildren avoids a recursive call for leaf controls; an empty Controls
                        // collection would give the same result.
                        EnsureAllControlsLoaded(child);
                    }
                }
                catch
                {
                    // 忽略创建控件时的异常
                }
            }
        }

        /// <summary>
        /// 确保窗体完全加载（触发 Load 事件并加载所有控件）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EnsureFormFullyLoaded(Form form, string formKey)
        {
            // Load handlers run first so that any controls they add are included in the later
            // CreateControl walk. Each form pays a 100 ms pause, so for example 50 instantiated
            // forms add about 5 seconds to discovery.
            try
            {
                // 触发 Load 事件
                TriggerFormLoadEvent(form, formKey);

                // 等待一小段时间让事件处理完成
                System.Threading.Thread.Sleep(100);

                // 强制刷新窗体
                form.Refresh();

                // 确保所有子控件都已创建
                EnsureAllControlsLoaded(form);

                // Logged only when every step finished without an exception.
                Console.WriteLine($"  Form fully loaded: {formKey}");
            }
            catch (Exception ex)
            {
                // A failure here is only logged. DiscoverAllFormsAndControls still records the
                // form and collects whatever controls it has.
                Console.WriteLine($"  ⚠ Error ensuring form loaded for {formKey}: {ex.Message}");
            }
        }

        /// <summary>
        /// 通过反射创建窗体实例发现所有窗体和控件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Dictionary<string, Tuple<Control, Type, ToolTip>> DiscoverAllFormsAndControls(List<string> assemblyPaths)
        {
            // Loads each path, scans its types, and creates every concrete Form subtype through
            // its public parameterless constructor. The form is not shown. The page key is the
            // form's Name when it is set and the type name otherwise; a later form with the same
            // key replaces the earlier entry.
            Dictionary<string, Tuple<Control, Type, ToolTip>> pages =
                new Dictionary<string, Tuple<Control, Type, ToolTip>>();

            foreach (string assemblyPath in assemblyPaths)
            {
                try
                {
                    // A failure to load an assembly is caught by the outer handler, which logs it
                    // and moves on to the next path.
                    Assembly assembly = Assembly.LoadFrom(assemblyPath);
                    // GetTypes throws ReflectionTypeLoadException when any type in the assembly
                    // fails to load. The outer catch then skips the whole assembly, including
                    // forms that would have loaded.
                    Type[] types = assembly.GetTypes();

                    foreach (Type type in types)
                    {
                        // Abstract forms are excluded because Activator cannot create them.
                        if (typeof(Form).IsAssignableFrom(type) && !type.IsAbstract)
                        {
                            try
                            {
                                // The form's constructor runs here, which usually includes
                                // designer initialisation. An exception thrown inside a
                                // constructor arrives wrapped in TargetInvocationException and is
                                // handled by the general catch, not by the MissingMethodException
                                // catch.
                                Form formInstance = (Form)Activator.CreateInstance(type);
                                string formName = string.IsNullOrEmpty(formInstance.Name)
                                    ? type.Name
                                    : formInstance.Name;

                                // 获取窗体级工具提示
                                ToolTip formToolTip = GetFormToolTip(formInstance);

                                // 确保窗体完全加载（触发所有初始化事件）
                                EnsureFormFullyLoaded(formInstance, formName);

                                // Item2 is left null, so pages from this pass never carry Class or
                                // Enums data. The live instance is handed to the caller, which
                                // disposes it after collection.
                                pages[formName] = new Tuple<Control, Type, ToolTip>(formInstance, null, formToolTip);
                                Console.WriteLine($"  Discovered form: {formName}");
                            }
                            catch (MissingMethodException)
                            {
                                // Activator throws MissingMethodException when a form type has no
                                // public parameterless constructor, for example one that only
                                // takes a data argument.
                                Console.WriteLine($"  Skip not directly instantiable form: {type.Name}");
                            }
                            catch (Exception ex)
                            {
                                // Any other construction or tooltip failure is logged, and the
                                // form is left for passes two and three.
                                Console.WriteLine($"  Discovery error {type.Name}: {ex.Message}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed assembly adds no forms, and the scan moves on to the next path.
                    Console.WriteLine($"Failed to process assembly: {assemblyPath} - {ex.Message}");
                }
            }

            return pages;
        }

        /// <summary>
        /// 通过反射发现可能无法创建实例的窗体（如构造函数抛出异常的窗体）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Dictionary<string, Dictionary<string, object>> DiscoverFormsViaReflection(List<string> assemblyPaths)
        {
            // Needs no form instances: for every concrete Form type in each assembly whose simple
            // name is not yet a page key, it builds a page from static metadata of the control
            // fields. Types that yield nothing are left out.
            Dictionary<string, Dictionary<string, object>> reflectedPages =
                new Dictionary<string, Dictionary<string, object>>();

            foreach (string assemblyPath in assemblyPaths)
            {
                try
                {
                    // The same assemblies as pass one are loaded again from the same paths, and
                    // the same rule applies: a GetTypes failure skips the whole assembly.
                    Assembly assembly = Assembly.LoadFrom(assemblyPath);
                    Type[] types = assembly.GetTypes();

                    foreach (Type type in types)
                    {
                        if (typeof(Form).IsAssignableFrom(type) && !type.IsAbstract)
                        {
                            string typeName = type.Name;
                            // The check uses the simple type name. A form that pass one stored
                            // under a designer Name different from its type name is therefore
                            // analysed again and can appear a second time under its type name.
                            if (_groupedPageData.ContainsKey(typeName))
                            {
                                continue; // 已经处理过
                            }

                            try
                            {
                                Console.WriteLine($"Analyzing form structure via reflection: {typeName}");

                                // 使用反射分析窗体结构
                                Dictionary<string, object> formData = AnalyzeFormStructureViaReflection(type);
                                if (formData != null)
                                {
                                    // Keys are simple type names, so two forms with the same name
                                    // in different namespaces or assemblies collide, and the later
                                    // one replaces the earlier.
                                    reflectedPages[typeName] = formData;
                                    Console.WriteLine($"  Reflection analysis successful: {typeName}");
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"Error analyzing {type.Name}: {ex.Message}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Failed to process assembly: {assemblyPath} - {ex.Message}");
                }
            }

            return reflectedPages;
        }

        /// <summary>
        /// 通过反射分析窗体结构
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Dictionary<string, object> AnalyzeFormStructureViaReflection(Type formType)
        {
            // Reads DefaultValueAttribute values from the Text and ToolTip properties of each
            // control field's declared type. The values come from the type, not from an instance,
            // so every field of the same control type gets the same value. Returns null when
            // nothing is found or when an unexpected error occurs.
            try
            {
                Dictionary<string, object> formDataDict = new Dictionary<string, object>
                {
                    ["Controls"] = new OrderedDictionary(),
                    ["DataGridViews"] = new OrderedDictionary(),
                    ["ListViews"] = new OrderedDictionary(),
                    ["TabControls"] = new OrderedDictionary(),
                    ["ToolTips"] = new OrderedDictionary(),
                    ["_Source"] = "reflection_analysis"
                };

                // 收集窗体的所有字段和属性
                OrderedDictionary controlsDict = (OrderedDictionary)formDataDict["Controls"];
                // Only these two buckets are filled here; the grid, list and tab buckets stay
                // empty for reflection pages.
                OrderedDictionary toolTipsDict = (OrderedDictionary)formDataDict["ToolTips"];

                // 获取所有可访问的实例字段
                List<FieldInfo> fields = formType.GetFields(
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .Where(f => typeof(Control).IsAssignableFrom(f.FieldType))
                    .ToList();

                // 收集DefaultValueAttribute属性值
                foreach (FieldInfo field in fields)
                {
                    // Each field is analysed in its own try, so one failing field is logged and
                    // the rest are still processed.
                    try
                    {
                        // The field name becomes the key prefix, for example "btnSave.Text".
                        string controlName = field.Name;
                        Type fieldType = field.FieldType;

                        // 跳过特殊字段
                        if (controlName.Contains("ToolTip") || controlName.StartsWith("components"))
                        {
                            // Contains and StartsWith use ordinal, case-sensitive matching, so a
                            // field named "toolTip1" does not match "ToolTip". The field filter
                            // above has already limited the list to Control-derived types.
                            continue;
                        }

                        // 查找DefaultValueAttribute的Text属性
                        var textProperty = field.FieldType.GetProperty("Text");
                        // GetProperty by name alone can throw AmbiguousMatchException when the
                        // type declares more than one Text property, for example one hiding a base
                        // property. The per-field catch turns that into a log line.
                        var textAttribute = textProperty?.GetCustomAttribute<DefaultValueAttribute>();
                        if (textAttribute != null)
                        {
                            string textValue = textAttribute.Value?.ToString() ?? "";
                            // A default equal to the field name is dropped, for example field
                            // "label1" with default "label1", so generated placeholder names are
                            // not exported as text.
                            if (!string.IsNullOrEmpty(textValue) && textValue != controlName)
                            {
                                controlsDict[controlName + ".Text"] = textValue;
                            }
                        }

                        // 查找DefaultValueAttribute的ToolTip属性
                        var toolTipProperty = field.FieldType.GetProperty("ToolTip");
                        // Only types that declare a public property named exactly "ToolTip" can
                        // contribute here.
                        var toolTipAttribute = toolTipProperty?.GetCustomAttribute<DefaultValueAttribute>();
                        if (toolTipAttribute != null)
                        {
                            string toolTipValue = toolTipAttribute.Value?.ToString() ?? "";
                            if (!string.IsNullOrEmpty(toolTipValue))
                            {
                                // Unlike Text, a tooltip equal to the field name is kept.
                                toolTipsDict[controlName + ".ToolTip"] = toolTipValue;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"  Field analysis error {field.Name}: {ex.Message}");
                    }
                }

                // 如果没有成功收集到数据，返回null
                if (controlsDict.Count <= 0 && toolTipsDict.Count <= 0)
                {
                    // Returning null makes DiscoverFormsViaReflection leave the type out instead
                    // of storing an empty page.
                    return null;
                }

                return formDataDict;
            }
            catch (Exception ex)
            {
                // Errors outside the per-field loop, such as a failing GetFields call, end up here
                // and give null.
                Console.WriteLine($"Error analyzing form structure {formType.Name}: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// 通过解析designer.cs文件发现窗体
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Dictionary<string, Dictionary<string, object>> DiscoverFormsViaDesignerFiles()
        {
            // Finds a project directory, reads every *.Designer.cs file below it, and parses each
            // one into a page keyed by the derived form name. Files that parse to nothing are
            // skipped, and the first file that yields a given key is the one kept.
            Dictionary<string, Dictionary<string, object>> designerPages =
                new Dictionary<string, Dictionary<string, object>>();

            try
            {
                // 获取项目路径 - 在运行时安全的方式
                string projectPath = FindProjectDirectory();

                // FindProjectDirectory falls back to the current directory, so the scan runs even
                // when no project file exists. It then searches the current directory and
                // everything below it.
                if (!string.IsNullOrEmpty(projectPath))
                {
                    // With AllDirectories, an unreadable subfolder makes GetFiles throw. The outer
                    // catch then logs the error and this pass returns no pages at all.
                    string[] designerFiles = Directory.GetFiles(projectPath, "*.Designer.cs", SearchOption.AllDirectories);
                    Console.WriteLine($"Found {designerFiles.Length} designer files");

                    foreach (string designerFile in designerFiles)
                    {
                        try
                        {
                            // Only a trailing "Form" is removed: "FormatFormEditor.Designer" stays
                            // "FormatFormEditor" and "Form1.Designer" stays "Form1".
                            string formName = Regex.Replace(Path.GetFileNameWithoutExtension(designerFile)
                                .Replace(".Designer", ""), "Form$", "");

                            // Once a key holds a page, later files with the same derived name are
                            // not read. Because the order of GetFiles results is not fixed, which
                            // duplicate is kept can vary.
                            if (!designerPages.ContainsKey(formName))
                            {
                                // ReadAllText detects the encoding from a byte-order mark and
                                // assumes UTF-8 when there is none.
                                string content = File.ReadAllText(designerFile);
                                // Returns null when the file holds no literal Text or ToolTip
                                // assignment, for example a form whose strings are loaded from
                                // resources.
                                Dictionary<string, object> formData = ParseDesignerContent(content, formName);
                                if (formData != null)
                                {
                                    designerPages[formName] = formData;
                                    Console.WriteLine($"  Designer file analysis successful: {formName}");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure reading or parsing one file skips only that file.
                            Console.WriteLine($"Processing designer file error {designerFile}: {ex.Message}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Scanning designer files error: {ex.Message}");
            }

            return designerPages;
        }

        /// <summary>
        /// 分析窗体结构
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Dictionary<string, object> AnalyzeFormStructure(Type formType)
        {
            // Builds a page from a form Type: the form's default caption under "<TypeName>.Text",
            // plus per-field text, tooltip and special-control entries from AnalyzeControlFields.
            // It returns the page even when every bucket is empty, and null only on an exception.
            try
            {
                Dictionary<string, object> formDataDict = new Dictionary<string, object>
                {
                    ["Controls"] = new OrderedDictionary(),
                    ["DataGridViews"] = new OrderedDictionary(),
                    ["ListViews"] = new OrderedDictionary(),
                    ["TabControls"] = new OrderedDictionary(),
                    ["ToolTips"] = new OrderedDictionary(),
                    ["_Source"] = "designer"
                };

                // 获取窗体的默认文本
                string formName = formType.Name;
                // GetFormDefaultText returns the type name as its fallback, and the check below
                // drops that value, so a fallback never produces an entry.
                string formDefaultText = GetFormDefaultText(formType);

                OrderedDictionary controlsDict = (OrderedDictionary)formDataDict["Controls"];

                // 添加窗体本身
                if (!string.IsNullOrEmpty(formDefaultText) && formDefaultText != formName)
                {
                    // For example, type "MainForm" with a resource caption "Main Window" gives the
                    // entry "MainForm.Text=Main Window".
                    controlsDict[formName + ".Text"] = formDefaultText;
                }

                // 解析字段定义
                AnalyzeControlFields(formType, formName, formDataDict);

                // The "_Source" tag is "designer" even though no designer file is read here.
                return formDataDict;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error analyzing form structure {formType.Name}: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// 获取窗体默认文本 - 通过设计器资源
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetFormDefaultText(Type formType)
        {
            // Tries two sources in turn: a static non-public "resources" property holding a
            // ComponentResourceManager, then a DefaultValueAttribute on the public Text property.
            // The type name is returned when neither gives a string and on any exception.
            try
            {
                // 方法1: 通过设计器生成的resources属性
                var resourcesProperty = formType.GetProperty("resources",
                    BindingFlags.Static | BindingFlags.NonPublic);

                if (resourcesProperty != null)
                {
                    // GetValue(null) is used because the property is static; a resources value of
                    // another type is treated as absent.
                    var resources = resourcesProperty.GetValue(null) as System.ComponentModel.ComponentResourceManager;
                    if (resources != null)
                    {
                        // 创建一个临时实例来应用资源
                        object tempInstance = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(formType);
                        // GetUninitializedObject creates the form without running any constructor.
                        // ApplyResources then sets the "$this" properties with the invariant
                        // culture. A property setter that reads a field the constructor would have
                        // set can throw, and the catch below turns that into the type-name
                        // fallback.
                        resources.ApplyResources(tempInstance, "$this", System.Globalization.CultureInfo.InvariantCulture);

                        // 获取Text属性的值
                        var textProperty = formType.GetProperty("Text");
                        if (textProperty != null)
                        {
                            // A null Text gives an empty string here, which AnalyzeFormStructure
                            // then filters out.
                            return textProperty.GetValue(tempInstance) as string ?? "";
                        }
                    }
                }

                // 方法2: 直接查找Text属性的DefaultValue特性
                var formTextProperty = formType.GetProperty("Text", BindingFlags.Instance | BindingFlags.Public);
                var defaultValueAttr = formTextProperty?.GetCustomAttribute<DefaultValueAttribute>();
                // A DefaultValue that is not a string, or a missing attribute, gives the type
                // name.
                return defaultValueAttr?.Value as string ?? formType.Name;
            }
            catch
            {
                return formType.Name;
            }
        }

        /// <summary>
        /// 分析控件字段
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AnalyzeControlFields(Type formType, string formName, Dictionary<string, object> pageData)
        {
            // Visits every instance field whose type derives from Control or ToolStripItem. For
            // each one it collects text and tooltip defaults, and adds placeholder entries for
            // grids, list views and tab controls. Each field has its own try, so a failure is
            // logged and the loop goes on.
            OrderedDictionary controlsDict = (OrderedDictionary)pageData["Controls"];
            OrderedDictionary toolTipsDict = (OrderedDictionary)pageData["ToolTips"];

            // 获取所有字段
            List<FieldInfo> fields = formType.GetFields(
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(f => typeof(Control).IsAssignableFrom(f.FieldType) ||
                           typeof(ToolStripItem).IsAssignableFrom(f.FieldType))
                .ToList();

            // The count includes fields that the name filter below skips.
            Console.WriteLine($"  Analyzing {fields.Count} control fields...");

            foreach (FieldInfo field in fields)
            {
                try
                {
                    Type fieldType = field.FieldType;
                    string controlName = field.Name;


                    // 跳过特殊字段
                    if (controlName.StartsWith("components") || controlName.Contains("ToolTip") ||
                        controlName.StartsWith("this"))
                    {
                        // Fields whose names start with "components" or "this", or contain
                        // "ToolTip", produce no entries; the matching is case-sensitive.
                        continue;
                    }

                    // 解析控件文本
                    CollectControlTextViaReflection(field, controlName, controlsDict);

                    // 解析ToolTip
                    CollectToolTipViaReflection(field, controlName, toolTipsDict);

                    // 特殊控件处理
                    if (field.FieldType == typeof(DataGridView))
                    {
                        // The type checks use exact equality, so a field typed as a subclass of
                        // DataGridView, ListView or TabControl gets no placeholder entry.
                        CollectDataGridViewViaReflection(field, controlName, pageData);
                    }
                    else if (field.FieldType == typeof(ListView))
                    {
                        CollectListViewViaReflection(field, controlName, pageData);
                    }
                    else if (field.FieldType == typeof(TabControl))
                    {
                        CollectTabControlViaReflection(field, controlName, pageData);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"  Field analysis error {field.Name}: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// 通过反射收集控件文本 - 优先使用DefaultValueAttribute
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectControlTextViaReflection(FieldInfo field, string controlName, OrderedDictionary controlsDict)
        {
            // Reads DefaultValueAttribute values from the field type's Text property and from five
            // other property names, adding one entry per value found. The Text value is skipped
            // when it equals the control name; the other properties have no such check.
            try
            {
                var fieldType = field.FieldType;

                // 首先尝试获取Text属性的DefaultValueAttribute
                var textProperty = fieldType.GetProperty("Text");
                if (textProperty != null)
                {
                    var textAttribute = textProperty.GetCustomAttribute<DefaultValueAttribute>();
                    if (textAttribute != null)
                    {
                        // A non-string default is turned into text through ToString, for example
                        // an int default of 0 becomes "0".
                        string textValue = textAttribute.Value?.ToString() ?? "";
                        if (!string.IsNullOrEmpty(textValue) && textValue != controlName)
                        {
                            // The indexer replaces any earlier value for this key while keeping
                            // its first position in the OrderedDictionary.
                            controlsDict[controlName + ".Text"] = textValue;
                            Console.WriteLine($"  Resource text: {controlName} -> {textValue}");
                        }
                    }
                }

                // 再尝试其他常用属性
                var propertiesToCheck = new[] { "ButtonText", "LabelText", "GroupText", "Header", "Title" };
                // Entries are added in array order, and an OrderedDictionary keeps that order, so
                // this order is also the order in which they are written out.
                foreach (string propName in propertiesToCheck)
                {
                    var prop = fieldType.GetProperty(propName);
                    if (prop != null)
                    {
                        var attr = prop.GetCustomAttribute<DefaultValueAttribute>();
                        if (attr != null)
                        {
                            string value = attr.Value?.ToString() ?? "";
                            if (!string.IsNullOrEmpty(value))
                            {
                                // Keys use the property name itself, for example
                                // "grpMain.GroupText".
                                controlsDict[controlName + "." + propName] = value;
                                Console.WriteLine($"  Resource attribute: {controlName}.{propName} -> {value}");
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Collect control text error {controlName}: {ex.Message}");
            }
        }

        /// <summary>
        /// 通过反射收集ToolTip
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectToolTipViaReflection(FieldInfo field, string controlName, OrderedDictionary toolTipsDict)
        {
            // Checks four property names in a fixed order. The first one whose DefaultValue is
            // non-empty wins and is stored under "<name>.ToolTip". For example, an empty
            // "ToolTipText" default followed by a "ToolTip" default of "Help" stores "Help".
            try
            {
                var fieldType = field.FieldType;

                // 检查常见的ToolTip属性
                var toolTipProperties = new[] { "ToolTipText", "ToolTip", "TooltipText", "HelpText" };
                foreach (string propName in toolTipProperties)
                {
                    var prop = fieldType.GetProperty(propName);
                    if (prop != null)
                    {
                        var attr = prop.GetCustomAttribute<DefaultValueAttribute>();
                        if (attr != null)
                        {
                            string toolTip = attr.Value?.ToString() ?? "";
                            if (!string.IsNullOrEmpty(toolTip))
                            {
                                toolTipsDict[controlName + ".ToolTip"] = toolTip;
                                Console.WriteLine($"  ToolTip: {controlName} -> {toolTip}");
                                // The break stops at the first non-empty default, so lower-ranked
                                // properties never override it.
                                break; // 找到第一个就跳出
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Collect ToolTip error {controlName}: {ex.Message}");
            }
        }

        /// <summary>
        /// 通过反射收集DataGridView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectDataGridViewViaReflection(FieldInfo field, string controlName, Dictionary<string, object> pageData)
        {
            // Records only that a grid field exists, under "<name>.Columns", with a fixed text as
            // its value; no column headers are read without an instance.
            try
            {
                OrderedDictionary dataGridViewsDict = (OrderedDictionary)pageData["DataGridViews"];
                dataGridViewsDict[controlName + ".Columns"] = "Dynamic columns, need runtime analysis";
                Console.WriteLine($"  DataGridView field discovery: {controlName}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Collect DataGridView error {controlName}: {ex.Message}");
            }
        }

        /// <summary>
        /// 通过反射收集ListView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectListViewViaReflection(FieldInfo field, string controlName, Dictionary<string, object> pageData)
        {
            try
            {
                // Same pattern as the grid case: the key "<name>.Columns" marks the list view with
                // a fixed placeholder value.
                OrderedDictionary listViewsDict = (OrderedDictionary)pageData["ListViews"];
                listViewsDict[controlName + ".Columns"] = "Dynamic columns, need runtime analysis";
                Console.WriteLine($"  ListView field discovery: {controlName}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Collect ListView error {controlName}: {ex.Message}");
            }
        }

        /// <summary>
        /// 通过反射收集TabControl
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectTabControlViaReflection(FieldInfo field, string controlName, Dictionary<string, object> pageData)
        {
            try
            {
                // The key ends in ".Pages" rather than ".Columns", and the value is a fixed
                // placeholder.
                OrderedDictionary tabControlsDict = (OrderedDictionary)pageData["TabControls"];
                tabControlsDict[controlName + ".Pages"] = "Dynamic tab pages, need runtime analysis";
                Console.WriteLine($"  TabControl field discovery: {controlName}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Collect TabControl error {controlName}: {ex.Message}");
            }
        }

        /// <summary>
        /// 解析designer文件内容
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Dictionary<string, object> ParseDesignerContent(string content, string formName)
        {
            // Finds literal string assignments with regular expressions instead of parsing C#. The
            // pattern needs at least one character between the quotes, so empty strings and
            // verbatim @"..." literals are not matched, and resource-based assignments produce
            // nothing. Returns null when neither pattern finds anything.
            Dictionary<string, object> formDataDict = new Dictionary<string, object>
            {
                ["Controls"] = new OrderedDictionary(),
                ["DataGridViews"] = new OrderedDictionary(),
                ["ListViews"] = new OrderedDictionary(),
                ["TabControls"] = new OrderedDictionary(),
                ["ToolTips"] = new OrderedDictionary(),
                ["_Source"] = "designer_file"
            };

            OrderedDictionary controlsDict = (OrderedDictionary)formDataDict["Controls"];
            OrderedDictionary toolTipsDict = (OrderedDictionary)formDataDict["ToolTips"];

            // 正则表达式匹配 Text 属性
            var textMatches = Regex.Matches(content, @"(\w+)\.Text = ""((?:[^""\\]|\\.)+)""", RegexOptions.Multiline);
            foreach (Match match in textMatches)
            {
                if (match.Groups.Count == 3)
                {
                    string controlName = match.Groups[1].Value;
                    // Regex.Unescape turns escapes such as \n, \t, \" and \\ into their
                    // characters. If it throws on an escape it cannot decode, the exception
                    // reaches the per-file catch in DiscoverFormsViaDesignerFiles, and that file
                    // contributes nothing.
                    string text = Regex.Unescape(match.Groups[2].Value);

                    if (!string.IsNullOrEmpty(text))
                    {
                        // A later assignment to the same control overwrites the value but keeps
                        // the key's first position.
                        controlsDict[controlName + ".Text"] = text;
                        Console.WriteLine($"  Designer file text: {controlName} -> {text}");
                    }
                }
            }

            // 正则表达式匹配 ToolTip 属性 - 查找所有控件的ToolTip设置
            var toolTipMatches = Regex.Matches(content, @"(\w+)\.ToolTip = ""((?:[^""\\]|\\.)+)""", RegexOptions.Multiline);
            foreach (Match match in toolTipMatches)
            {
                if (match.Groups.Count == 3)
                {
                    string controlName = match.Groups[1].Value;
                    string toolTip = Regex.Unescape(match.Groups[2].Value);

                    if (!string.IsNullOrEmpty(toolTip))
                    {
                        toolTipsDict[controlName + ".ToolTip"] = toolTip;
                        Console.WriteLine($"  Designer file ToolTip: {controlName} -> {toolTip}");
                    }
                }
            }

            // 如果没有成功解析到内容，返回null
            if (controlsDict.Count <= 0 && toolTipsDict.Count <= 0)
            {
                // Returning null makes DiscoverFormsViaDesignerFiles skip the file, so its key
                // stays free for a later file with the same derived name.
                return null;
            }

            return formDataDict;
        }

        /// <summary>
        /// 收集控件文本及其层次结构（支持所有标准控件类型）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectControlTextsRecursive(Control control, Dictionary<string, object> pageData)
        {
            // Dispatches on the control's runtime type. The if/else chain stops at the first
            // match, so order matters: TabPage derives from Panel and takes the Panel branch, and
            // MenuStrip is kept out of the generic ToolStrip branch so it reaches its own branch.
            // After the chain, every child control and any context menu are visited as well.
            if (control == null) return;

            OrderedDictionary controlsDict = (OrderedDictionary)pageData["Controls"];
            OrderedDictionary dataGridViewsDict = (OrderedDictionary)pageData["DataGridViews"];
            OrderedDictionary listViewsDict = (OrderedDictionary)pageData["ListViews"];
            OrderedDictionary tabControlsDict = (OrderedDictionary)pageData["TabControls"];

            // 处理TabControl特殊情况
            if (control is TabControl tabControl)
            {
                // Tab page titles go into the TabControls bucket; the TabControl's own Text is not
                // recorded.
                CollectTabControlTexts(tabControl, tabControlsDict);

                // 递归收集所有tabpage及其子控件
                foreach (TabPage tabPage in tabControl.TabPages)
                {
                    // Each TabPage then takes the Panel branch, so a named page also gets a
                    // "<page>.Text" entry in Controls.
                    CollectControlTextsRecursive(tabPage, pageData);
                }
            }
            // 处理SplitContainer
            else if (control is SplitContainer splitContainer)
            {
                // The SplitContainer itself produces no entry; only its two panels are visited.
                CollectControlTextsRecursive(splitContainer.Panel1, pageData);
                CollectControlTextsRecursive(splitContainer.Panel2, pageData);
            }
            // 处理分组容器
            else if (control is GroupBox groupBox)
            {
                // 收集分组框本身的文本
                ProcessControl(control, controlsDict);

                // 收集分组框内的所有控件
                foreach (Control childControl in groupBox.Controls)
                {
                    // The GroupBox's own caption was recorded by the ProcessControl call just
                    // above.
                    CollectControlTextsRecursive(childControl, pageData);
                }
            }
            else if (control is Panel panel)
            {
                // A Panel's Text is recorded only when the panel has a Name, since ProcessControl
                // skips unnamed controls.
                ProcessControl(control, controlsDict);

                foreach (Control childControl in panel.Controls)
                {
                    CollectControlTextsRecursive(childControl, pageData);
                }
            }
            // 处理强类型工具栏
            else if (control is StatusStrip statusStrip)
            {
                Console.WriteLine($"  Detected status bar: {statusStrip.Name}");
                // An unnamed strip falls back to the prefix "StatusStrip". Two unnamed status
                // strips on one form therefore produce the same item keys, and the later values
                // replace the earlier ones.
                string statusName = !string.IsNullOrEmpty(statusStrip.Name) ? statusStrip.Name : "StatusStrip";
                foreach (ToolStripItem item in statusStrip.Items)
                {
                    // Status items go into the Controls bucket with keys such as
                    // "statusStrip1.lblState.Text".
                    CollectToolStripItemTexts(item, controlsDict, statusName);
                }
            }
            else if (control is ToolStrip toolStrip && !(toolStrip is MenuStrip || toolStrip is StatusStrip)) // 其他工具栏
            {
                Console.WriteLine($"  Detected toolbar: {toolStrip.Name}");
                // Tool strips follow the same naming scheme as status strips, with "ToolStrip" as
                // the fallback prefix.
                string toolStripName = !string.IsNullOrEmpty(toolStrip.Name) ? toolStrip.Name : "ToolStrip";
                foreach (ToolStripItem item in toolStrip.Items)
                {
                    CollectToolStripItemTexts(item, controlsDict, toolStripName);
                }
            }
            else if (control is Ribbon ribbon)
            {
                // Ribbon tab, panel and button captions are keyed through ControlHelper rather
                // than by the control's Name.
                CollectRibbonTexts(ribbon, controlsDict);
            }
            // 处理特殊容器
            else if (control is DataGridView dataGridView)
            {
                // 收集表格的列信息
                CollectDataGridViewTexts(dataGridView, dataGridViewsDict);

                // 订阅动态列添加事件来收集动态列
                dataGridView.ColumnAdded += (s, e) =>
                {
                    // Columns added to this grid later, while the form is still alive, are written
                    // into the same bucket object. That bucket is the one that ends up in the
                    // export.
                    CollectDynamicDataGridViewColumn(dataGridView, e.Column, dataGridViewsDict);
                };
            }
            else if (control is ListView listView)
            {
                // 收集列表视图的列和分组信息
                CollectListViewTexts(listView, listViewsDict);
            }
            else if (control is MenuStrip menuStrip)
            {
                // Menu items are keyed with the strip name as prefix, for example
                // "menuStrip1.fileMenu.Text".
                CollectMenuStripTexts(menuStrip, controlsDict);
            }
            // 排除所有派生自 ContainerControl 的类型（窗体本身除外，其标题要导出）
            else if (control is Form || !_redundantContainerTypes.Any(t => t.IsAssignableFrom(control.GetType())))
            {
                // A Form is always processed so its caption is exported. Every other
                // ContainerControl-derived control, such as a UserControl, gets no entry of its
                // own, but the loop below still visits its children. For example, a UserControl
                // "ucFilter" adds no ".Text" key, while a named Label inside it does.
                ProcessControl(control, controlsDict);
            }

            // 处理所有子控件
            foreach (Control childControl in control.Controls)
            {
                // This loop runs for every control, including those handled by the specialised
                // branches above, so nested controls anywhere in the tree are reached.
                CollectControlTextsRecursive(childControl, pageData);
            }

            // 处理上下文菜单
            if (control.ContextMenuStrip != null)
            {
                // Context menu items are keyed by item name only, for example "mnuCopy.Text", with
                // no parent prefix, unlike items on a MenuStrip.
                CollectMenuTexts(control.ContextMenuStrip.Items, controlsDict);
            }
        }

        /// <summary>
        /// 处理单个控件的文本收集
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessControl(Control control, OrderedDictionary controlsDict)
        {
            // Controls without a Name produce no entries at all. A named control always gets a
            // ".Text" entry, even when its text is empty, because no IsNullOrEmpty filter applies
            // to Text here.
            if (!string.IsNullOrEmpty(control.Name))
            {
                if (control is Form form)
                {
                    // For a Form the key uses the form's Name, for example "MainForm.Text", and
                    // this entry is the page caption.
                    controlsDict[control.Name + ".Text"] = form.Text ?? "";
                    Console.WriteLine($"  Collected form text: {control.Name} -> {form.Text}");
                }
                else
                {
                    controlsDict[control.Name + ".Text"] = control.Text ?? "";
                }

                // 收集Tag文本
                if (control.Tag != null)
                {
                    // Any object in Tag is exported through its ToString, so for example an int
                    // Tag of 5 gives "name.Tag=5".
                    string tag = control.Tag.ToString();
                    if (!string.IsNullOrEmpty(tag))
                    {
                        controlsDict[control.Name + ".Tag"] = tag;
                        Console.WriteLine($"  Collected control Tag: {control.Name} -> {tag}");
                    }
                }

                // 尝试收集更多属性
                string[] propertiesToCheck = { "ToolTipText", "HelpText", "DefaultValue", "Placeholder", "CueText", "WatermarkText" };
                foreach (string propName in propertiesToCheck)
                {
                    var prop = control.GetType().GetProperty(propName);
                    if (prop != null && prop.CanRead)
                    {
                        try
                        {
                            // The "as string" conversion drops any property whose value is not a
                            // string, for example a DefaultValue property that holds an int.
                            string value = prop.GetValue(control) as string;
                            if (!string.IsNullOrEmpty(value))
                            {
                                controlsDict[control.Name + "." + propName] = value;
                                Console.WriteLine($"  Collected control {propName}: {control.Name} -> {propName} -> {value}");
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"  Error collecting {control.Name}.{propName}: {ex.Message}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 动态收集DataGridView的列信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectDynamicDataGridViewColumn(DataGridView dgv, DataGridViewColumn column, OrderedDictionary dict)
        {
            // Columns of an unnamed grid are ignored. A named column uses
            // "<grid>.Columns.<column>.HeaderText"; an unnamed one uses its index, for example
            // "dgvOrders.Columns[2].HeaderText". An empty header is stored as "".
            if (column == null || string.IsNullOrEmpty(dgv.Name)) return;

            string key;
            if (!string.IsNullOrEmpty(column.Name))
            {
                key = dgv.Name + ".Columns." + column.Name + ".HeaderText";
            }
            else
            {
                key = $"{dgv.Name}.Columns[{column.Index}].HeaderText";
            }

            dict[key] = column.HeaderText ?? "";
            Console.WriteLine($"  Dynamic DataGridView column: {key} -> {column.HeaderText}");
        }

        /// <summary>
        /// 收集DataGridView控件的文本
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectDataGridViewTexts(DataGridView dataGridView, OrderedDictionary dict)
        {
            // 处理静态定义的列
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // Columns that have a Name are always recorded, even with an empty header. Unnamed
                // columns are recorded by index only when they have header text, and a column with
                // neither is skipped.
                string key;
                if (!string.IsNullOrEmpty(column.Name))
                {
                    // If the grid itself has no Name, the key starts with a dot, for example
                    // ".Columns.colId.HeaderText".
                    key = dataGridView.Name + ".Columns." + column.Name + ".HeaderText";
                }
                else if (!string.IsNullOrEmpty(column.HeaderText))
                {
                    key = $"{dataGridView.Name}.Columns[{column.Index}].HeaderText";
                }
                else
                {
                    continue;
                }

                dict[key] = column.HeaderText ?? "";
                Console.WriteLine($"  DataGridView column: {key} -> {column.HeaderText}");
            }

            // 动态添加的列可能需要在运行时处理
            CollectDynamicDataGridViewColumns(dataGridView, dict);
        }

        /// <summary>
        /// 动态收集DataGridView的列信息（在已加载的情况下）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectDynamicDataGridViewColumns(DataGridView dataGridView, OrderedDictionary dict)
        {
            // 第一列未命名但有标题时，按索引收集所有列
            if (dataGridView.Columns.Count > 0 &&
                string.IsNullOrEmpty(dataGridView.Columns[0].Name) &&
                !string.IsNullOrEmpty(dataGridView.Columns[0].HeaderText))
            {
                // Runs only when column 0 is unnamed but has a header. It then writes an index key
                // for every column, named or not. For example, with columns [unnamed "ID", colName
                // "Name"], both "g.Columns[1].HeaderText" and "g.Columns.colName.HeaderText" hold
                // "Name".
                for (int i = 0; i < dataGridView.Columns.Count; i++)
                {
                    DataGridViewColumn column = dataGridView.Columns[i];
                    string key = $"{dataGridView.Name}.Columns[{i}].HeaderText";
                    dict[key] = column.HeaderText;
                }
            }
        }

        /// <summary>
        /// 收集ListView控件的文本
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectListViewTexts(ListView listView, OrderedDictionary dict)
        {
            Console.WriteLine($"  Processing ListView: {listView.Name}");

            // 收集列的文本
            for (int i = 0; i < listView.Columns.Count; i++)
            {
                // Columns with both a Name and a Text use the name key. Columns with only Text use
                // the index key, and columns without Text are skipped.
                ColumnHeader column = listView.Columns[i];
                if (!string.IsNullOrEmpty(column.Name) && !string.IsNullOrEmpty(column.Text))
                {
                    dict[listView.Name + ".Columns." + column.Name + ".Text"] = column.Text;
                    Console.WriteLine($"  ListView column: {listView.Name}.Columns.{column.Name}.Text -> {column.Text}");
                }
                else if (!string.IsNullOrEmpty(column.Text))
                {
                    // For example, the third unnamed column of lvFiles with Text "Size" gives
                    // "lvFiles.Columns[2].Text=Size".
                    dict[$"{listView.Name}.Columns[{i}].Text"] = column.Text;
                    Console.WriteLine($"  ListView column: {listView.Name}.Columns[{i}].Text -> {column.Text}");
                }
            }

            // 收集组的文本
            for (int i = 0; i < listView.Groups.Count; i++)
            {
                // Groups follow the same rule as columns, using Header instead of Text, for
                // example "lvFiles.Groups[0].Header".
                ListViewGroup group = listView.Groups[i];
                if (!string.IsNullOrEmpty(group.Name) && !string.IsNullOrEmpty(group.Header))
                {
                    dict[listView.Name + ".Groups." + group.Name + ".Header"] = group.Header;
                    Console.WriteLine($"  ListView group: {listView.Name}.Groups.{group.Name}.Header -> {group.Header}");
                }
                else if (!string.IsNullOrEmpty(group.Header))
                {
                    dict[$"{listView.Name}.Groups[{i}].Header"] = group.Header;
                    Console.WriteLine($"  ListView group: {listView.Name}.Groups[{i}].Header -> {group.Header}");
                }
            }
        }

        /// <summary>
        /// 收集TabControl的标题
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectTabControlTexts(TabControl tabControl, OrderedDictionary dict)
        {
            Console.WriteLine($"  Processing TabControl: {tabControl.Name}");

            // Named pages use "<tab>.TabPages.<page>.Text", and unnamed pages use the index form,
            // for example "tabMain.TabPages[1].Text". Pages with empty text are skipped either
            // way.
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                TabPage tabPage = tabControl.TabPages[i];
                if (!string.IsNullOrEmpty(tabPage.Name) && !string.IsNullOrEmpty(tabPage.Text))
                {
                    dict[tabControl.Name + ".TabPages." + tabPage.Name + ".Text"] = tabPage.Text;
                }
                else if (!string.IsNullOrEmpty(tabPage.Text))
                {
                    dict[$"{tabControl.Name}.TabPages[{i}].Text"] = tabPage.Text;
                    Console.WriteLine($"  TabControl page: {tabControl.Name}.TabPages[{i}].Text -> {tabPage.Text}");
                }
            }
        }

        /// <summary>
        /// 收集Ribbon控件文本
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectRibbonTexts(OfficeToolStrip.Ribbon ribbon, OrderedDictionary textDict)
        {
            // Walks tabs, then their panels, then the panel items, recording non-empty captions.
            // Only RibbonButton items are recorded; other item kinds are passed over.
            Console.WriteLine($"  Processing Ribbon: {ribbon.Name}");
            foreach (OfficeToolStrip.RibbonTab tab in ribbon.Tabs)
            {
                // ControlHelper.GetRibbonControlName gives the key base. When it is empty,
                // GetRibbonControlKey is used instead. The same two-step rule is repeated below
                // for panels and buttons.
                string tabKey = ControlHelper.GetRibbonControlName(tab);
                if (!string.IsNullOrEmpty(tabKey))
                {
                    tabKey += ".Text";
                }
                else
                {
                    tabKey = ControlHelper.GetRibbonControlKey(tab) + ".Text";
                }

                if (!string.IsNullOrEmpty(tab.Text))
                {
                    // Ribbon entries go into the Controls bucket, in the same namespace of keys as
                    // ordinary controls.
                    textDict[tabKey] = tab.Text;
                    Console.WriteLine($"  Collected Ribbon tab text: {tabKey} -> {tab.Text}");
                }

                foreach (OfficeToolStrip.RibbonPanel panel in tab.Panels)
                {
                    string panelKey = ControlHelper.GetRibbonControlName(panel);
                    if (!string.IsNullOrEmpty(panelKey))
                    {
                        panelKey += ".Text";
                    }
                    else
                    {
                        panelKey = ControlHelper.GetRibbonControlKey(panel) + ".Text";
                    }

                    if (!string.IsNullOrEmpty(panel.Text))
                    {
                        textDict[panelKey] = panel.Text;
                        Console.WriteLine($"  Collected Ribbon panel text: {panelKey} -> {panel.Text}");
                    }

                    foreach (OfficeToolStrip.RibbonItem item in panel.Items)
                    {
                        if (item is OfficeToolStrip.RibbonButton button)
                        {
                            string buttonKey = ControlHelper.GetRibbonControlName(button);
                            if (!string.IsNullOrEmpty(buttonKey))
                            {
                                buttonKey += ".Text";
                            }
                            else
                            {
                                buttonKey = ControlHelper.GetRibbonControlKey(button) + ".Text";
                            }

                            if (!string.IsNullOrEmpty(button.Text))
                            {
                                textDict[buttonKey] = button.Text;
                                Console.WriteLine($"  Collected Ribbon button text: {buttonKey} -> {button.Text}");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 收集菜单项文本
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectMenuTexts(ToolStripItemCollection items, OrderedDictionary textDict)
        {
            // Only ToolStripMenuItem entries are considered, so separators and other item kinds
            // produce nothing. An item with no Name or no Text is not recorded, but its submenu is
            // still walked.
            foreach (ToolStripItem item in items)
            {
                if (item is ToolStripMenuItem menuItem)
                {
                    if (!string.IsNullOrEmpty(menuItem.Name) && !string.IsNullOrEmpty(menuItem.Text))
                    {
                        textDict[menuItem.Name + ".Text"] = menuItem.Text;
                        Console.WriteLine($"  Collected menu item text: {menuItem.Name} -> {menuItem.Text}");
                    }

                    // 递归收集子菜单项
                    if (menuItem.DropDownItems.Count > 0)
                    {
                        // The recursion keeps every entry flat in one dictionary; nested items are
                        // keyed by their own name only, with no parent path.
                        CollectMenuTexts(menuItem.DropDownItems, textDict);
                    }
                }
            }
        }

        /// <summary>
        /// 收集MenuStrip的文本
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectMenuStripTexts(MenuStrip menuStrip, OrderedDictionary dict)
        {
            // Keys are built from the strip's Name, or from "MenuStrip" when it has none, through
            // CollectToolStripItemTexts.
            if (menuStrip == null) return;

            Console.WriteLine($"  Processing MenuStrip: {menuStrip.Name}");

            // 为MenuStrip本身创建一个唯一标识
            string menuStripName = !string.IsNullOrEmpty(menuStrip.Name) ? menuStrip.Name : "MenuStrip";

            foreach (ToolStripItem item in menuStrip.Items)
            {
                // Each top-level item starts its own key chain under the strip name.
                CollectToolStripItemTexts(item, dict, menuStripName);
            }
        }

        /// <summary>
        /// 递归收集工具栏项目文本
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectToolStripItemTexts(ToolStripItem item, OrderedDictionary dict, string parentName)
        {
            // 跳过分隔符
            if (item is ToolStripSeparator) return;

            // 为这个ToolStripItem创建一个唯一的键名
            string itemKey;
            // Keys chain the parent path with the item's name, or with its index when it has no
            // name. For example, the third unnamed entry under menuStrip1 → fileMenu gives
            // "menuStrip1.fileMenu.2.Text". Separators are skipped but still count in the index.
            if (!string.IsNullOrEmpty(item.Name))
            {
                itemKey = parentName + "." + item.Name + ".Text";
            }
            else
            {
                // 如果没有名称，使用索引
                ToolStripItemCollection ownerItems = item.Owner.Items;
                // For an item inside a drop-down, Owner is that drop-down, so the index is the
                // item's position within its own submenu.
                int index = ownerItems.IndexOf(item);
                itemKey = $"{parentName}.{index}.Text";
            }

            // Empty text is still recorded, as "", unlike most other collectors here.
            string itemText = item.Text ?? "";

            // 收集当前项的文本
            dict[itemKey] = itemText;
            Console.WriteLine($"  Collected ToolStripItem text: {itemKey} -> {itemText}");

            // 如果是包含下拉项目的菜单项，递归处理
            if (item is ToolStripMenuItem menuItem && menuItem.DropDownItems.Count > 0)
            {
                // The prefix for child items is the item's key without ".Text". Only
                // ToolStripMenuItem drop-downs are descended.
                string currentName = !string.IsNullOrEmpty(item.Name) ? parentName + "." + item.Name : $"{parentName}.{menuItem.Owner.Items.IndexOf(menuItem)}";
                foreach (ToolStripItem subItem in menuItem.DropDownItems)
                {
                    CollectToolStripItemTexts(subItem, dict, currentName);
                }
            }
        }

        /// <summary>
        /// 收集对象的类元数据信息（类属性和枚举值）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectClassMetadata(Type classType, OrderedDictionary displayNames, OrderedDictionary categories, OrderedDictionary descriptions)
        {
            // Reads DisplayName, Category and Description from each property through
            // TypeDescriptor and fills three dictionaries keyed by property name. The type indexer
            // of AttributeCollection falls back to the attribute type's default instance when the
            // attribute is absent, so a category is normally recorded for every property. The
            // empty default display names and descriptions are removed by the IsNullOrEmpty
            // checks.
            var properties = TypeDescriptor.GetProperties(classType);
            foreach (PropertyDescriptor prop in properties)
            {
                string propName = prop.Name;

                // DisplayName 属性
                var displayNameAttr = prop.Attributes[typeof(DisplayNameAttribute)] as DisplayNameAttribute;
                if (displayNameAttr != null && !string.IsNullOrEmpty(displayNameAttr.DisplayName))
                {
                    // A later property with the same name would overwrite the earlier value under
                    // the same key.
                    displayNames[propName] = displayNameAttr.DisplayName;
                }

                // Category 属性
                var categoryAttr = prop.Attributes[typeof(CategoryAttribute)] as CategoryAttribute;
                if (categoryAttr != null)
                {
                    categories[propName] = categoryAttr.Category;
                }

                // Description 属性
                var descAttr = prop.Attributes[typeof(DescriptionAttribute)] as DescriptionAttribute;
                if (descAttr != null && !string.IsNullOrEmpty(descAttr.Description))
                {
                    descriptions[propName] = descAttr.Description;
                }
            }
        }

        /// <summary>
        /// 创建枚举信息条目
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private KeyValuePair<string, OrderedDictionary> CreateEnumEntry(Type enumType)
        {
            // Maps each value of the enum to its name, in the order Enum.GetValues returns them.
            // Convert.ToInt64 throws OverflowException for a ulong-based value above
            // long.MaxValue. Aliases with the same numeric value share a key, so the last one
            // written wins.
            OrderedDictionary enumInfo = new OrderedDictionary();
            foreach (var enumValue in Enum.GetValues(enumType))
            {
                // Keys are numeric values of any underlying type, for example "0=None".
                enumInfo[Convert.ToInt64(enumValue).ToString()] = enumValue.ToString();
            }
            // The entry is labelled with the enum's simple name, which ExportToFile uses in its
            // comment line.
            return new KeyValuePair<string, OrderedDictionary>(enumType.Name, enumInfo);
        }

        /// <summary>
        /// 收集关联的枚举值信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectRelatedEnums(Type classType, List<KeyValuePair<string, OrderedDictionary>> enums)
        {
            // processedEnums ensures that each enum type is added at most once per call, even when
            // several properties use it.
            HashSet<Type> processedEnums = new HashSet<Type>();

            // 方法1: 通过属性
            PropertyInfo[] properties = classType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo prop in properties)
            {
                // Only properties whose type is an enum itself qualify; a nullable enum property
                // such as MyEnum? is not IsEnum and is not collected.
                if (prop.PropertyType.IsEnum && !processedEnums.Contains(prop.PropertyType))
                {
                    processedEnums.Add(prop.PropertyType);
                    enums.Add(CreateEnumEntry(prop.PropertyType));
                }

                // 通过属性特性中的类型参数
                foreach (var attr in prop.GetCustomAttributes(true))
                {
                    var attrType = attr.GetType();
                    if (attrType.IsEnum && !processedEnums.Contains(attrType))
                    {
                        processedEnums.Add(attrType);
                        enums.Add(CreateEnumEntry(attrType));
                    }
                }
            }

            // 方法2: 类中定义的枚举
            Type[] nestedTypes = classType.GetNestedTypes(BindingFlags.Public);
            // Public nested enums are added even when no property uses them.
            foreach (Type nestedType in nestedTypes)
            {
                if (nestedType.IsEnum && !processedEnums.Contains(nestedType))
                {
                    processedEnums.Add(nestedType);
                    enums.Add(CreateEnumEntry(nestedType));
                }
            }
        }

        /// <summary>
        /// 处理页面信息（兼容Tuple类型）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessPages(Dictionary<string, Tuple<Control, Type, ToolTip>> pageInfo, string source)
        {
            // Like ProcessNormalPages, but it stores every page, including empty ones, under
            // "<name>_<source>", so one form can hold one entry per source. A null form instance
            // gives a page with empty buckets, because the collectors return early on null.
            foreach (var kvp in pageInfo)
            {
                string pageName = kvp.Key;
                Control formInstance = kvp.Value.Item1;      // 窗体实例
                ToolTip formToolTip = kvp.Value.Item3;        // 窗体级ToolTip

                Dictionary<string, object> pageData = new Dictionary<string, object>
                {
                    ["Controls"] = new OrderedDictionary(),
                    ["DataGridViews"] = new OrderedDictionary(),
                    ["ListViews"] = new OrderedDictionary(),
                    ["TabControls"] = new OrderedDictionary(),
                    ["ToolTips"] = new OrderedDictionary(),
                    ["_Source"] = source
                };

                // 收集控件文本
                CollectControlTextsRecursive(formInstance, pageData);

                // 直接收集每个控件的ToolTip，而不依赖组件容器
                if (formToolTip != null)
                {
                    OrderedDictionary toolTips = (OrderedDictionary)pageData["ToolTips"];
                    CollectAllControlToolTips(formInstance, formToolTip, toolTips);
                }

                // 标记来源
                pageData["_Source"] = source;

                // The "_<source>" suffix is what MergeAllResults splits on to put entries for the
                // same page back together.
                _groupedPageData[pageName + "_" + source] = pageData;
            }
        }

        /// <summary>
        /// 当GetToolTip返回空时，尝试通过其他方式获取ToolTip文本
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string TryGetAlternativeToolTip(Control control)
        {
            // Tag takes precedence: a control with a non-empty Tag returns it even if a tooltip
            // property also has text. After that, the first public string property whose name
            // contains "tooltip" or "hint" in any letter case, and whose value is non-empty, is
            // used.
            if (control == null) return "";

            // 方法1：检查Tag属性
            if (control.Tag != null && !string.IsNullOrEmpty(control.Tag.ToString()))
            {
                return control.Tag.ToString();
            }

            // 方法2：检查特殊属性
            var toolTipProperties = control.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.PropertyType == typeof(string) &&
                            (p.Name.ToLower().Contains("tooltip") || p.Name.ToLower().Contains("hint")))
                .ToList();

            foreach (PropertyInfo prop in toolTipProperties)
            {
                try
                {
                    // Getters that throw are skipped, and the next candidate property is tried.
                    string value = prop.GetValue(control)?.ToString() ?? "";
                    if (!string.IsNullOrEmpty(value))
                    {
                        return value;
                    }
                }
                catch
                {
                    // 忽略属性访问异常
                }
            }

            return "";
        }

        /// <summary>
        /// 获取控件的文本属性
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetControlText(Control control)
        {
            // Returns "NoText" when the control has no readable Text and "ErrorText" when reading
            // it throws. These marker values then become part of the generated tooltip keys.
            try
            {
                PropertyInfo textProp = control.GetType().GetProperty("Text");
                return textProp?.GetValue(control)?.ToString() ?? "NoText";
            }
            catch
            {
                return "ErrorText";
            }
        }

        /// <summary>
        /// 获取控件在父容器中的索引
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int GetControlIndex(Control control)
        {
            // Returns -1 for a control that has no parent.
            return control.Parent?.Controls.IndexOf(control) ?? -1;
        }

        /// <summary>
        /// 生成ToolTip键名
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GenerateToolTipKey(Control control)
        {
            // A named control gives "<Name>.ToolTip". An unnamed one gives type, text and index
            // joined by underscores, for example an unnamed Button with text "OK" at index 3 gives
            // "Button_OK_3_ToolTip".
            if (control == null) return "";

            // 1. 尝试获取控件名称
            if (!string.IsNullOrEmpty(control.Name))
            {
                return control.Name + ".ToolTip";
            }

            // 2. 没有名称时，构建唯一标识
            Type controlType = control.GetType();
            string text = GetControlText(control);
            int index = GetControlIndex(control);

            return $"{controlType.Name}_{text}_{index}_ToolTip";
        }

        /// <summary>
        /// 增强版：收集标准控件的ToolTip文本
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectStandardControlToolTipEnhanced(Control control, ToolTip toolTip, OrderedDictionary toolTipDict)
        {
            // Reads the text from the given ToolTip and falls back to TryGetAlternativeToolTip, so
            // a control's Tag can end up exported as its tooltip. The first value stored under a
            // key wins because of the Contains check.
            try
            {
                // 1. 尝试从标准ToolTip组件获取
                string toolTipText = toolTip.GetToolTip(control);

                // 2. ⚠️ 兼容性处理：如果为空，尝试替代方法
                if (string.IsNullOrEmpty(toolTipText))
                {
                    toolTipText = TryGetAlternativeToolTip(control);
                }

                if (string.IsNullOrEmpty(toolTipText)) return;

                // 3. 生成唯一键名
                string keyName = GenerateToolTipKey(control);

                if (string.IsNullOrEmpty(keyName)) return;

                if (!toolTipDict.Contains(keyName))
                {
                    toolTipDict[keyName] = toolTipText;
                    Console.WriteLine($"  Found ToolTip: {keyName} -> {toolTipText}");
                }
            }
            catch (Exception ex)
            {
                // The catch covers both tooltip lookup and key generation, so one failing control
                // only loses its own entry.
                Console.WriteLine($"  Skip {control.Name} ToolTip error: {ex.Message}");
            }
        }

        /// <summary>
        /// 获取控件的唯一标识符
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetControlUniqueKey(Control control)
        {
            // Named controls give "<Type>_<Name>", for example "TextBox_txtName". Unnamed controls
            // give "<Type>_<Text>_<index>", for example "Label_Hi_0", with index -1 when the
            // control has no parent.
            if (control == null) return "";

            Type controlType = control.GetType();
            string controlName = control.Name;

            if (!string.IsNullOrEmpty(controlName))
            {
                // 对于命名控件，使用"类型名称_控件名"
                return controlType.Name + "_" + controlName;
            }
            else
            {
                // 对于未命名控件，使用类型、文本和索引组合
                PropertyInfo textProp = controlType.GetProperty("Text");
                string text = textProp?.GetValue(control)?.ToString() ?? "NoText";

                int index = -1;
                if (control.Parent != null)
                {
                    index = control.Parent.Controls.IndexOf(control);
                }

                return $"{controlType.Name}_{text}_{index}";
            }
        }

        /// <summary>
        /// 收集控件自身包含的ToolTip（如ToolTipText属性）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectSelfContainedToolTip(Control control, OrderedDictionary toolTipDict)
        {
            // Looks for public string properties whose names match the list in any letter case and
            // stores the first non-empty one under "<uniqueKey>.ToolTip". Because the key carries
            // the type-name prefix from GetControlUniqueKey, it never matches the name-only keys
            // from CollectStandardToolTips.
            if (control == null) return;

            Type controlType = control.GetType();
            string controlKey = GetControlUniqueKey(control);

            if (string.IsNullOrEmpty(controlKey)) return;

            // 尝试获取控件类型中定义的ToolTip属性
            string[] toolTipPropNames = {
        "ToolTip",
        "ToolTipText",
        "ToolTipTitle",
        "InfoText",
        "StatusText",
        "InfoBarText",
        "InfoText",
        "BarText"
    };

            // 获取控件类型中所有属性
            var properties = controlType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            // 过滤出可能的ToolTip属性
            var possibleToolTipProps = properties.Where(prop =>
                prop.PropertyType == typeof(string) &&
                toolTipPropNames.Contains(prop.Name, StringComparer.OrdinalIgnoreCase)).ToList();

            // A control with no matching property adds nothing.
            if (possibleToolTipProps.Count == 0)
            {
                // 没有找到已知的ToolTip属性
                return;
            }

            foreach (PropertyInfo prop in possibleToolTipProps)
            {
                try
                {
                    // 检查属性是否有值
                    object propValue = null;
                    // Indexed properties are skipped because GetValue without index arguments
                    // would throw for them.
                    if (prop.GetIndexParameters().Length > 0) continue;
                    propValue = prop.GetValue(control);
                    string toolTipText = propValue != null ? propValue.ToString() : null ?? "";

                    if (string.IsNullOrEmpty(toolTipText)) continue;

                    string propKey = controlKey + ".ToolTip";

                    // All matching properties share one key, so only the first non-empty value, in
                    // GetProperties order, is kept.
                    if (!toolTipDict.Contains(propKey))
                    {
                        toolTipDict[propKey] = toolTipText;
                        Console.WriteLine($"  Found control self-contained ToolTip: {propKey} -> {toolTipText} (Type:{controlType.Name} Prop:{prop.Name})");
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"  Error getting control ToolTip {controlType.Name} on property {prop.Name}: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// 收集标准控件的ToolTip
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectStandardToolTips(Control control, ToolTip toolTip, OrderedDictionary toolTipDict)
        {
            try
            {
                // Unnamed controls are skipped, so keys are always "<Name>.ToolTip". GetToolTip
                // returns an empty string for a control with no tooltip set, and that is filtered
                // out next.
                if (string.IsNullOrEmpty(control.Name)) return;

                string toolTipText = toolTip.GetToolTip(control);
                if (string.IsNullOrEmpty(toolTipText)) return;

                string toolTipKey = control.Name + ".ToolTip";

                // The first value stored for a key wins; later walks over the same control add
                // nothing.
                if (!toolTipDict.Contains(toolTipKey))
                {
                    toolTipDict[toolTipKey] = toolTipText;
                    Console.WriteLine($"  Found regular ToolTip: {toolTipKey} -> {toolTipText}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Error collecting regular ToolTip: {ex.Message}");
            }
        }

        /// <summary>
        /// 核心函数：收集指定控件及其所有子控件的ToolTip
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectAllControlToolTips(Control control, ToolTip toolTip, OrderedDictionary toolTipDict)
        {
            // Visits the tree in pre-order: the control's ToolTip-component text, then its own
            // tooltip-like properties, then each child, and finally any Ribbon items. A failure
            // inside one child's call is caught in that call, so its siblings are still visited.
            if (control == null) return;

            try
            {
                // 1. 检查传统的ToolTip组件
                if (toolTip != null)
                {
                    // With a null ToolTip, only property-based and Ribbon tooltips are collected.
                    CollectStandardToolTips(control, toolTip, toolTipDict);
                }

                // 2. 检查控件自身内置的ToolTip属性
                CollectSelfContainedToolTip(control, toolTipDict);

                // 3. 递归处理子控件
                foreach (Control childControl in control.Controls)
                {
                    CollectAllControlToolTips(childControl, toolTip, toolTipDict);
                }

                // 4. 处理特殊控件
                if (control is Ribbon ribbon)
                {
                    // Ribbon tooltips are read after the children, through reflection on each tab,
                    // panel and button.
                    CollectRibbonToolTips(ribbon, toolTipDict);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Error collecting ToolTip: {ex.Message}");
            }
        }

        /// <summary>
        /// 处理特殊容器
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessSpecialContainers(Control control, ToolTip toolTip, OrderedDictionary toolTipDict)
        {
            // 分组框
            if (control is GroupBox groupBox)
            {
                // Each branch hands the container's children to CollectAllControlToolTips, which
                // recurses further, so the whole subtree is covered. TabPage derives from Panel,
                // so for a TabPage both the Panel and TabPage blocks run; the Contains checks in
                // the collectors keep the first value for each key.
                foreach (Control childControl in groupBox.Controls)
                {
                    CollectAllControlToolTips(childControl, toolTip, toolTipDict);
                }
            }

            // 面板
            if (control is Panel panel)
            {
                foreach (Control childControl in panel.Controls)
                {
                    CollectAllControlToolTips(childControl, toolTip, toolTipDict);
                }
            }

            // 选项卡页
            if (control is TabPage tabPage)
            {
                foreach (Control childControl in tabPage.Controls)
                {
                    CollectAllControlToolTips(childControl, toolTip, toolTipDict);
                }
            }
        }

        /// <summary>
        /// 处理Ribbon类型的菜单
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectRibbonToolTips(Ribbon ribbon, OrderedDictionary toolTipDict)
        {
            // 收集选项卡的ToolTip
            foreach (RibbonTab tab in ribbon.Tabs)
            {
                // Follows the same tab → panel → button path as CollectRibbonTexts; items other
                // than RibbonButton get no tooltip entry.
                CollectRibbonControlToolTip(tab, toolTipDict);

                // 收集面板的ToolTip
                foreach (RibbonPanel panel in tab.Panels)
                {
                    CollectRibbonControlToolTip(panel, toolTipDict);

                    // 收集面板中所有项的ToolTip
                    foreach (RibbonItem item in panel.Items)
                    {
                        if (item is RibbonButton button)
                        {
                            CollectRibbonControlToolTip(button, toolTipDict);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 收集Ribbon控件的ToolTip
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectRibbonControlToolTip(object control, OrderedDictionary toolTipDict)
        {
            // Takes any object with a public "ToolTip" property and exports the property's
            // non-empty value. The key base comes from ControlHelper, by name first and by key as
            // fallback, with ".ToolTip" appended. The first value stored for a key wins.
            try
            {
                Type controlType = control.GetType();
                PropertyInfo toolTipProp = controlType.GetProperty("ToolTip");
                if (toolTipProp == null) return;

                string toolTipText = toolTipProp.GetValue(control)?.ToString() ?? "";
                if (string.IsNullOrEmpty(toolTipText)) return;

                string controlKey = ControlHelper.GetRibbonControlName(control);

                string keyName;
                if (!string.IsNullOrEmpty(controlKey))
                {
                    keyName = controlKey + ".ToolTip";
                }
                else
                {
                    keyName = ControlHelper.GetRibbonControlKey(control) + ".ToolTip";
                }

                if (!toolTipDict.Contains(keyName))
                {
                    toolTipDict[keyName] = toolTipText;
                    Console.WriteLine($"  Found Ribbon ToolTip: {keyName} -> {toolTipText}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Error processing Ribbon ToolTip: {ex.Message}");
            }
        }

        /// <summary>
        /// 处理页面信息（普通Dictionary类型）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessPages(Dictionary<string, Dictionary<string, object>> pageInfo, string source)
        {
            // Tags each page with the source argument and stores it under "<name>_<source>". The
            // page dictionaries passed in are modified in place and stored without a copy.
            foreach (var kvp in pageInfo)
            {
                string pageName = kvp.Key;
                Dictionary<string, object> pageData = kvp.Value;

                // 标记来源
                pageData["_Source"] = source;

                _groupedPageData[pageName + "_" + source] = pageData;
            }
        }

        /// <summary>
        /// 合并所有数据结果
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MergeAllResults()
        {
            // Groups _groupedPageData entries by the key text before the first underscore, so
            // "Main_normal" and "Main_designer" both go to "Main". Sources are merged in the
            // dictionary's enumeration order, and for each key the first value wins. The map is
            // then replaced by the merged pages.
            Console.WriteLine("===== Merge all data results =====");
            Console.WriteLine($"Total pages processed: {_groupedPageData.Count}");

            // 按页面名称分组
            var groupedByPageName = _groupedPageData
                .GroupBy(kv => kv.Key.Split('_')[0]);

            Dictionary<string, Dictionary<string, object>> mergedPageData = new Dictionary<string, Dictionary<string, object>>();

            foreach (var group in groupedByPageName)
            {
                string pageName = group.Key;
                var sources = group.ToList();

                Console.WriteLine($"Merge form: {pageName}, data sources: {sources.Count}");

                Dictionary<string, object> mergedData = new Dictionary<string, object>
                {
                    ["Controls"] = new OrderedDictionary(),
                    ["DataGridViews"] = new OrderedDictionary(),
                    ["ListViews"] = new OrderedDictionary(),
                    ["TabControls"] = new OrderedDictionary(),
                    ["ToolTips"] = new OrderedDictionary(),
                    ["Sources"] = new List<string>()
                };

                foreach (var source in sources)
                {
                    // Every entry must carry "_Source" and all five buckets, otherwise a
                    // KeyNotFoundException or cast error leaves this method.
                    Dictionary<string, object> sourceData = source.Value;
                    ((List<string>)mergedData["Sources"]).Add((string)sourceData["_Source"]);

                    // 合并所有类别的数据
                    MergeDictionary((OrderedDictionary)sourceData["Controls"], (OrderedDictionary)mergedData["Controls"]);
                    MergeDictionary((OrderedDictionary)sourceData["DataGridViews"], (OrderedDictionary)mergedData["DataGridViews"]);
                    MergeDictionary((OrderedDictionary)sourceData["ListViews"], (OrderedDictionary)mergedData["ListViews"]);
                    MergeDictionary((OrderedDictionary)sourceData["TabControls"], (OrderedDictionary)mergedData["TabControls"]);
                    MergeDictionary((OrderedDictionary)sourceData["ToolTips"], (OrderedDictionary)mergedData["ToolTips"]);
                }

                // Merged pages hold a "Sources" list instead of "_Source", so ExportToFile writes
                // no "; [source]" comment line for them.
                mergedPageData[pageName] = mergedData;
            }

            // 重新组织数据结构，保持按页面分组
            _groupedPageData.Clear();
            // The merged pages are copied back under the bare page names, with no source suffix.
            foreach (var kvp in mergedPageData)
            {
                _groupedPageData[kvp.Key] = kvp.Value;
            }

            Console.WriteLine($"Total pages after merging: {_groupedPageData.Count}");
        }

        /// <summary>
        /// 合并字典数据
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MergeDictionary(OrderedDictionary source, OrderedDictionary target)
        {
            // Adds only keys the target lacks, so values already present, from earlier sources,
            // are never overwritten. New keys go at the end of the target in source order.
            foreach (DictionaryEntry kvp in source)
            {
                if (!target.Contains(kvp.Key))
                {
                    target[kvp.Key] = kvp.Value;
                }
            }
        }

        #region 工具方法

        /// <summary>
        /// 使用传统反射方式获取窗体的ToolTip
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static ToolTip GetFormToolTipRegular(Form form)
        {
            // Checks non-public instance fields first, then public readable properties, and
            // returns the first non-null value whose declared type is exactly ToolTip; subclasses
            // are not matched. A private field declared on a base form class is not returned by
            // GetFields on the derived type, so such a ToolTip is not found through this field
            // search.
            if (form == null) return null;

            Console.WriteLine($"  Processing form ToolTip: {form.Name}");

            try
            {
                // 方法 1：查找非公开的 ToolTip 字段
                FieldInfo toolTipField = form.GetType()
                    .GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .FirstOrDefault(f => f.FieldType == typeof(ToolTip));

                if (toolTipField != null)
                {
                    // The field can still be null if the constructor never assigned it; the search
                    // then moves on to properties.
                    ToolTip toolTip = toolTipField.GetValue(form) as ToolTip;
                    if (toolTip != null)
                    {
                        Console.WriteLine($"  Found sub-control click: {toolTipField.Name}");
                        return toolTip;
                    }
                }

                // 方法 2：查找公开属性 ToolTip
                var toolTipProp = form.GetType()
                    .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(p => p.PropertyType == typeof(ToolTip) && p.CanRead);

                // Properties whose getter throws end the search through the catch, which gives
                // null.
                if (toolTipProp != null)
                {
                    ToolTip toolTip = toolTipProp.GetValue(form) as ToolTip;
                    if (toolTip != null)
                    {
                        Console.WriteLine($"  Found click tool: {toolTipProp.Name}");
                        return toolTip;
                    }
                }

                // 方法 3：查找窗体的子控件集合中的ToolTip
                var components = form.Controls.OfType<ToolTip>().FirstOrDefault();
                if (components != null)
                {
                    Console.WriteLine($"  Found ToolTip in the form's child controls");
                    return components;
                }

                Console.WriteLine($"  ToolTip not found");
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Error: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// 查找控件所在容器中的所有ToolTip实例
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<ToolTip> FindAllToolTipInstances(Control control)
        {
            // Walks from the control up through each Parent to the top, collecting from every
            // level, and Distinct removes repeated instances.
            List<ToolTip> toolTips = new List<ToolTip>();

            // 从控件开始，向上查找所有可能的ToolTip容器
            Control current = control;
            while (current != null)
            {
                // 检查当前控件是否直接包含ToolTip
                var directToolTip = current.Controls.OfType<ToolTip>();
                toolTips.AddRange(directToolTip);

                // 继续向上查找
                current = current.Parent;
            }

            return toolTips.Distinct().ToList();
        }

        /// <summary>
        /// 使用GetToolTip方法获取控件的提示文本
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetControlToolTipText(Control control)
        {
            // Tries each ToolTip instance from FindAllToolTipInstances, then the control's Tag,
            // then any public property whose name contains "tooltip" or "hint". Unlike
            // TryGetAlternativeToolTip, properties of any type qualify, and their value is turned
            // into text with ToString.
            if (control == null) return "";

            // 方法1：通过所有可能的ToolTip实例查找
            try
            {
                var getToolTipMethod = typeof(ToolTip).GetMethod("GetToolTip",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);

                if (getToolTipMethod != null)
                {
                    // 查找所有可能的ToolTip容器
                    List<ToolTip> allToolTips = FindAllToolTipInstances(control);

                    foreach (ToolTip toolTip in allToolTips)
                    {
                        // GetToolTip is called through reflection; an exception from any instance
                        // ends method one and falls through to the Tag check.
                        string toolTipText = getToolTipMethod.Invoke(toolTip, new object[] { control }) as string;
                        if (!string.IsNullOrEmpty(toolTipText))
                            return toolTipText;
                    }
                }
            }
            catch { /* 忽略异常，继续尝试其他方法 */ }

            // 方法2：检查已知的ToolTip相关属性
            if (control.Tag != null && !string.IsNullOrEmpty(control.Tag.ToString()))
            {
                return control.Tag.ToString();
            }

            var toolTipProps = control.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.Name.ToLower().Contains("tooltip") || p.Name.ToLower().Contains("hint"))
                .ToList();

            foreach (PropertyInfo prop in toolTipProps)
            {
                try
                {
                    string value = prop.GetValue(control)?.ToString() ?? "";
                    if (!string.IsNullOrEmpty(value))
                        return value;
                }
                catch { /* 忽略异常 */ }
            }

            return "";
        }

        /// <summary>
        /// 递归扫描控件树，查找可能有ToolTip的控件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ScanControlRecursive(Control parent, ToolTip testToolTip, List<Control> results)
        {
            // Depth-first walk that adds each descendant with a non-empty tooltip text to results,
            // in pre-order. testToolTip is created fresh by ScanControlsForToolTips with nothing
            // registered, so the texts found here come from GetControlToolTipText.
            if (parent == null) return;

            foreach (Control child in parent.Controls)
            {
                try
                {
                    // 尝试直接获取ToolTip文本
                    string testText = testToolTip.GetToolTip(child);

                    // 如果无法通过GetToolTip获取，尝试通过其他方式获取
                    if (string.IsNullOrEmpty(testText))
                    {
                        testText = GetControlToolTipText(child);
                    }

                    if (!string.IsNullOrEmpty(testText))
                    {
                        // Only the control is collected; its text is looked up again when the
                        // mapping is built.
                        results.Add(child);
                        Console.WriteLine($"  Found possible ToolTip control: {child.Name}, ToolTip: {testText}");
                    }

                    // 递归扫描子控件
                    if (child.HasChildren)
                    {
                        ScanControlRecursive(child, testToolTip, results);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"  Error processing child control {child.Name}: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// 通过控件树扫描识别实际存在的ToolTip
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ToolTip ScanControlsForToolTips(Form form)
        {
            // Builds a new ToolTip and registers every control found by the scan with SetToolTip,
            // so callers can read the texts back through GetToolTip as if the form had declared
            // them. Returns null when the scan finds no control.
            ToolTip testToolTip = new ToolTip();
            List<Control> toolTipControls = new List<Control>();

            ScanControlRecursive(form, testToolTip, toolTipControls);

            if (toolTipControls.Count > 0)
            {
                Console.WriteLine($"  Identified {toolTipControls.Count} controls that may have ToolTips");

                // 为识别出的控件建立ToolTip映射
                ToolTip mappedToolTip = new ToolTip();
                foreach (Control control in toolTipControls)
                {
                    // The text is looked up a second time here; an empty result leaves that
                    // control unregistered.
                    string toolTipText = GetControlToolTipText(control);
                    if (!string.IsNullOrEmpty(toolTipText))
                    {
                        mappedToolTip.SetToolTip(control, toolTipText);
                        Console.WriteLine($"  Mapped ToolTip: {control.Name} -> {toolTipText}");
                    }
                }

                return mappedToolTip;
            }

            return null;
        }

        /// <summary>
        /// 动态发现ToolTip - 通过Application和反射
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ToolTip FindApplicationToolTip()
        {
            try
            {
                // 通过反射访问Application的mainForm
                var mainFormField = typeof(Application).GetField("mainForm",
                    BindingFlags.Static | BindingFlags.NonPublic);

                if (mainFormField != null)
                {
                    System.Collections.Hashtable forms = mainFormField.GetValue(null) as System.Collections.Hashtable;
                    if (forms != null)
                    {
                        foreach (object form in forms.Values)
                        {
                        }
                    }
                }
            }
            catch { /* 忽略异常 */ }

            return null;
        }

        /// <summary>
        /// 动态发现ToolTip的增强版方法
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ToolTip DiscoverDynamicToolTips(Form form)
        {
            // Tries the control-tree scan first, then FindApplicationToolTip. An exception in
            // either gives null.
            if (form == null) return null;

            Console.WriteLine($"  Processing form  advanced dynamic ToolTip discovery: {form.Name}");

            try
            {
                // 方法 A：扫描控件树查找可能有ToolTip的控件
                ToolTip mappedToolTip = ScanControlsForToolTips(form);
                if (mappedToolTip != null)
                {
                    Console.WriteLine($"  Use Scan control-based ToolTip");
                    return mappedToolTip;
                }

                // 方法 B：通过Application获取共享的ToolTip
                ToolTip sharedToolTip = FindApplicationToolTip();
                if (sharedToolTip != null)
                {
                    Console.WriteLine($"  Using shared ToolTip in Application");
                    return sharedToolTip;
                }

                Console.WriteLine($"  Standard method not found ToolTip");
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  ⚠ Dynamic discovery error: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// 组合方案 - 优先使用传统方法，失败时启用动态发现
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ToolTip GetFormToolTip(Form form)
        {
            // Tries the field and property search, then the dynamic discovery, and finally returns
            // a new empty ToolTip. So a non-null form never gives null, and with the empty ToolTip
            // every GetToolTip call returns "", which leaves collection to the property-based
            // paths.
            if (form == null) return null;

            Console.WriteLine($"  Processing complete ToolTip detection process: {form.Name}");

            // 首先尝试传统方法
            ToolTip regularToolTip = GetFormToolTipRegular(form);
            if (regularToolTip != null)
            {
                Console.WriteLine($"  Regular method successful");
                return regularToolTip;
            }

            // 传统方法失败时，尝试动态发现
            ToolTip dynamicToolTip = DiscoverDynamicToolTips(form);
            if (dynamicToolTip != null)
            {
                Console.WriteLine($"  Successful after dynamic discovery");
                return dynamicToolTip;
            }

            Console.WriteLine($"  All methods failed, return empty ToolTip");
            return new ToolTip();
        }

        /// <summary>
        /// 获取所有相关程序集路径
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<string> GetRelatedAssemblyPaths()
        {
            // Builds the assembly list in the order it will be scanned: the executing assembly
            // first, then fixed file names that exist next to it, then files matching two name
            // patterns that load and contain at least one concrete Form type. Duplicates are
            // avoided by exact string comparison of paths.
            List<string> assemblyPaths = new List<string>();

            // 当前程序集
            string executingAssemblyPath = Assembly.GetExecutingAssembly().Location;
            string currentDirectory = Path.GetDirectoryName(executingAssemblyPath);

            // 在结果列表中添加当前程序集
            assemblyPaths.Add(executingAssemblyPath);

            // 1. 通过名称匹配的引用程序集（与本DLL相关的）
            string[] knownReferences = {
                        "Renlevik.dll",
                        "PubControl.dll",
                        "OfficeToolStrip.dll",
                        "DevExpress.Utils.v24.2.dll",
                        "DevExpress.XtraBars.v24.2.dll"
                };

            foreach (string refName in knownReferences)
            {
                string refPath = Path.Combine(currentDirectory, refName);
                // A listed file is added only when it exists and its path is not already present.
                if (File.Exists(refPath) && !assemblyPaths.Contains(refPath))
                {
                    assemblyPaths.Add(refPath);
                }
                else if (!File.Exists(refPath))
                {
                    // A missing listed file is only logged; discovery carries on without it.
                    Console.WriteLine($"  Reference file not found: {refPath}");
                }
            }

            // 2. 通过程序集名称匹配（确保找到所有相关程序集）
            try
            {
                // The "*.dll*" patterns also match names such as "Renlevik.dll.config". Those fail
                // in GetAssemblyName and are logged and skipped by the inner catch.
                string[] dllFiles = Directory.GetFiles(currentDirectory, "Renlevik.dll*")
                                           .Concat(Directory.GetFiles(currentDirectory, "PubControl.dll*"))
                                           .ToArray();

                foreach (string dllPath in dllFiles)
                {
                    try
                    {
                        // 跳过系统程序集和已添加的程序集
                        if (IsSystemAssembly(dllPath) ||
                            dllPath.Contains("mscorlib") ||
                            dllPath.Contains("System.Core") ||
                            dllPath.Contains("Microsoft.CSharp") ||
                            assemblyPaths.Contains(dllPath))
                        {
                            // Files that are system assemblies, whose path contains one of three
                            // framework names, or that are already listed are passed over without
                            // being loaded.
                            continue;
                        }

                        // 尝试加载以确认是否为有效的程序集
                        AssemblyName assemblyName = AssemblyName.GetAssemblyName(dllPath);
                        // Assembly.Load resolves by identity through normal probing, so the loaded
                        // assembly may come from another location; the path added is still
                        // dllPath.
                        Assembly assembly = Assembly.Load(assemblyName);

                        // 仅添加包含窗体类型的程序集
                        bool hasFormType = assembly.GetTypes().Any(t => typeof(Form).IsAssignableFrom(t) && !t.IsAbstract);

                        // Assemblies with no concrete Form type are left out; an exception from
                        // GetTypes is logged by the inner catch.
                        if (hasFormType)
                        {
                            assemblyPaths.Add(dllPath);
                            Console.WriteLine($"  Discover and add relevant assemblies: {dllPath}");
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"  Loaded assembly error {dllPath}: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Error occurred while searching for related assemblies: {ex.Message}");
            }

            return assemblyPaths;
        }

        /// <summary>
        /// 检查是否为系统程序集
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsSystemAssembly(string assemblyPath)
        {
            // Returns true when the full assembly name contains "System" together with "Core" or
            // "Runtime". For example, a full name beginning "System.Runtime," gives true, one
            // beginning "System.Drawing," gives false, and a file that is not an assembly gives
            // false through the catch.
            try
            {
                AssemblyName assemblyName = AssemblyName.GetAssemblyName(assemblyPath);
                return assemblyName.FullName.Contains("System") &&
                       (assemblyName.FullName.Contains("Core") || assemblyName.FullName.Contains("Runtime"));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 查找项目目录 - 使用运行时安全的方法
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string FindProjectDirectory()
        {
            // 按优先级尝试不同的方法
            string[] startingDirs = new[] {
                Directory.GetCurrentDirectory(),
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                Environment.CurrentDirectory,
                AppDomain.CurrentDomain.BaseDirectory
            };

            // Tries each starting directory in order and walks up to the file-system root,
            // returning the first directory that holds any *.csproj file. If none is found, it
            // falls back to the current directory.
            foreach (string baseDir in startingDirs)
            {
                // Empty or missing starting directories are skipped; duplicates in the list only
                // repeat the same walk.
                if (!string.IsNullOrEmpty(baseDir) && Directory.Exists(baseDir))
                {
                    string dir = baseDir;
                    while (dir != null)
                    {
                        // 检查是否有项目文件
                        if (Directory.GetFiles(dir, "*.csproj").Any())
                            return dir;

                        // 向上移动一级
                        dir = Directory.GetParent(dir)?.FullName;
                    }
                }
            }

            // 如果找不到项目目录，返回当前目录
            return Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// 将表单和类数据进行分组
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GroupPageAndClassData(Dictionary<string, Tuple<Control, Type, ToolTip>> pageInfo)
        {
            // Builds one page per tuple with source "class": control texts and tooltips from the
            // live instance, plus Class metadata and Enums when the tuple's Type slot is set. Each
            // page overwrites any entry with the same key. Errors are logged with their stack
            // trace and then rethrown to the caller.
            try
            {
                Console.WriteLine("===== Start grouping page and class data =====");

                // 先收集所有表单的控件数据
                foreach (var kvp in pageInfo)
                {
                    string pageName = kvp.Key;
                    Control formInstance = kvp.Value.Item1;
                    // Tuples from DiscoverAllFormsAndControls carry null here, so pages built from
                    // them get no Class or Enums entries.
                    Type classType = kvp.Value.Item2;
                    ToolTip formToolTip = kvp.Value.Item3;

                    Console.WriteLine($"Processing form: {pageName}");

                    // 创建表单数据字典
                    Dictionary<string, object> pageData = new Dictionary<string, object>
                    {
                        ["Controls"] = new OrderedDictionary(),
                        ["DataGridViews"] = new OrderedDictionary(),
                        ["ListViews"] = new OrderedDictionary(),
                        ["TabControls"] = new OrderedDictionary(),
                        ["ToolTips"] = new OrderedDictionary(),
                        ["_Source"] = "class"
                    };

                    // 递归收集控件文本
                    CollectControlTextsRecursive(formInstance, pageData);

                    // 收集表单级ToolTip信息
                    if (formToolTip != null)
                    {
                        OrderedDictionary toolTips = (OrderedDictionary)pageData["ToolTips"];
                        CollectAllControlToolTips(formInstance, formToolTip, toolTips);
                        Console.WriteLine($"  Collected form ToolTip total {toolTips.Count} items");
                    }

                    // 处理类数据（如果有）
                    if (classType != null)
                    {
                        // ExportToFile reads the three OrderedDictionary buckets from this
                        // dictionary, and GetClassName reads its "Name" entry.
                        pageData["Class"] = new Dictionary<string, object>
                        {
                            ["DisplayNames"] = new OrderedDictionary(),
                            ["Categories"] = new OrderedDictionary(),
                            ["Descriptions"] = new OrderedDictionary()
                        };

                        // 添加类名
                        ((Dictionary<string, object>)pageData["Class"])["Name"] = classType.Name;
                        ((Dictionary<string, object>)pageData["Class"])["Type"] = classType;

                        // 获取类元数据
                        CollectClassMetadata(classType,
                            (OrderedDictionary)((Dictionary<string, object>)pageData["Class"])["DisplayNames"],
                            (OrderedDictionary)((Dictionary<string, object>)pageData["Class"])["Categories"],
                            (OrderedDictionary)((Dictionary<string, object>)pageData["Class"])["Descriptions"]);

                        // 获取关联枚举
                        pageData["Enums"] = new List<KeyValuePair<string, OrderedDictionary>>();
                        // The Enums list holds one entry per enum type, each mapping numeric
                        // values to names through CreateEnumEntry.
                        CollectRelatedEnums(classType, (List<KeyValuePair<string, OrderedDictionary>>)pageData["Enums"]);
                    }

                    // 添加到分组数据中
                    _groupedPageData[pageName] = pageData;

                    Console.WriteLine($"Form {pageName} processing completed, total items including:");
                    Console.WriteLine($"  Control text: {((OrderedDictionary)pageData["Controls"]).Count}");
                    Console.WriteLine($"  ToolTips: {((OrderedDictionary)pageData["ToolTips"]).Count}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"===== Error occurred during grouping data: {ex.Message} =====");
                Console.WriteLine($"Stack trace: {ex.StackTrace}");
                throw;
            }
        }

        /// <summary>
        /// 导出为INI格式文件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExportToFile(string filePath)
        {
            // Replaces the file's content and writes UTF-8 with a byte-order mark. The layout is
            // an [INFO] header, then one section per page sorted by key with the default string
            // comparer, then the buckets in a fixed order with ToolTips last.
            using (StreamWriter writer = new StreamWriter(filePath, false, System.Text.Encoding.UTF8))
            {
                // 写入文件头
                writer.WriteLine("[INFO]");
                // The timestamp uses local time in a 24-hour format.
                writer.WriteLine($"ExportTime={DateTime.Now:yyyy-MM-dd HH:mm:ss}");
                writer.WriteLine($"TotalPages={_groupedPageData.Count}");
                writer.WriteLine("Description=All control translations and class properties exported");
                writer.WriteLine();

                // 写入所有页面数据
                var sortedPages = _groupedPageData.OrderBy(kv => kv.Key);
                foreach (var kvp in sortedPages)
                {
                    string pageName = kvp.Key;
                    Dictionary<string, object> pageData = kvp.Value;

                    // 添加注释说明数据来源
                    if (pageData.ContainsKey("_Source"))
                    {
                        // Pages carrying a "_Source" tag get a comment line naming it just above
                        // their section header.
                        writer.WriteLine($"; [{pageData["_Source"]}]");
                    }

                    // 写入页面节
                    writer.WriteLine($"[{pageName}]");

                    // 写入控件文本
                    OrderedDictionary controlsDict = (OrderedDictionary)pageData["Controls"];
                    // Empty buckets produce no comment and no blank line, so a page holding only
                    // tooltips shows its section header followed directly by the tooltip block.
                    if (controlsDict.Count > 0)
                    {
                        writer.WriteLine($";Control Texts from {pageName}");
                        WriteOrderedSection(writer, controlsDict);
                    }

                    // 写入DataGridView信息
                    OrderedDictionary dataGridViewsDict = (OrderedDictionary)pageData["DataGridViews"];
                    if (dataGridViewsDict.Count > 0)
                    {
                        writer.WriteLine($";DataGridView info from {pageName}");
                        WriteOrderedSection(writer, dataGridViewsDict);
                    }

                    // 写入ListView信息
                    OrderedDictionary listViewsDict = (OrderedDictionary)pageData["ListViews"];
                    if (listViewsDict.Count > 0)
                    {
                        writer.WriteLine($";ListView info from {pageName}");
                        WriteOrderedSection(writer, listViewsDict);
                    }

                    // 写入TabControl信息
                    OrderedDictionary tabControlsDict = (OrderedDictionary)pageData["TabControls"];
                    if (tabControlsDict.Count > 0)
                    {
                        writer.WriteLine($";TabControl info from {pageName}");
                        WriteOrderedSection(writer, tabControlsDict);
                    }

                    // 写入类信息（如果存在）
                    if (pageData.ContainsKey("Class"))
                    {
                        // Unlike the buckets above, the three class blocks are written even when
                        // empty, each as a comment line followed by a blank line.
                        var classData = (Dictionary<string, object>)pageData["Class"];
                        string className = GetClassName(pageData);

                        // 写入DisplayName
                        writer.WriteLine($";Properties {pageName}.{className} Display Name");
                        WriteOrderedSection(writer, (OrderedDictionary)classData["DisplayNames"]);

                        // 写入Category
                        writer.WriteLine($";Properties {pageName}.{className} Class");
                        WriteOrderedSection(writer, (OrderedDictionary)classData["Categories"]);

                        // 写入Description
                        writer.WriteLine($";Properties {pageName}.{className} Description");
                        WriteOrderedSection(writer, (OrderedDictionary)classData["Descriptions"]);
                    }

                    // 写入枚举信息
                    if (pageData.ContainsKey("Enums"))
                    {
                        var enumList = (List<KeyValuePair<string, OrderedDictionary>>)pageData["Enums"];

                        // Enum lines are written as "<number>=<name>" directly, without the CR/LF
                        // replacement of WriteOrderedSection, and each enum is followed by a blank
                        // line.
                        foreach (var enumEntry in enumList)
                        {
                            writer.WriteLine($";Enum Values for {pageName}.{enumEntry.Key}");
                            foreach (DictionaryEntry kvp1 in enumEntry.Value)
                            {
                                writer.WriteLine($"{kvp1.Key}={kvp1.Value}");
                            }
                            writer.WriteLine();
                        }
                    }

                    // 写入ToolTip信息
                    OrderedDictionary toolTips = (OrderedDictionary)pageData["ToolTips"];
                    // Tooltips are written last in each section, after the enum blocks.
                    if (toolTips.Count > 0)
                    {
                        writer.WriteLine($";ToolTip list using {pageName}");
                        WriteOrderedSection(writer, toolTips);
                    }
                }
            }
        }

        /// <summary>
        /// 写入有序字典节
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WriteOrderedSection(StreamWriter writer, OrderedDictionary sectionData)
        {
            // Each value is cast to string, so a non-string value would throw
            // InvalidCastException. CR and LF are each replaced by a space, so "A\r\nB" is written
            // as "A  B" with two spaces.
            foreach (DictionaryEntry kvp in sectionData)
            {
                string cleanValue = ((string)kvp.Value).Replace("\r", " ").Replace("\n", " ");
                writer.WriteLine($"{kvp.Key}={cleanValue}");
            }
            // The blank line after each block separates it from the next comment line in the file.
            writer.WriteLine();
        }

        /// <summary>
        /// 获取类名（用于生成节名）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetClassName(Dictionary<string, object> pageData)
        {
            // Returns the "Name" entry of the page's Class dictionary, and "GenericClass" when any
            // step of the lookup fails.
            if (pageData.TryGetValue("Class", out object classObj) &&
                classObj is Dictionary<string, object> classData &&
                classData.TryGetValue("Name", out object nameObj))
            {
                return nameObj.ToString();
            }
            return "GenericClass";
        }

        #endregion
    }
}
