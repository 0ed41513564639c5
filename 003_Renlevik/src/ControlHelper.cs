/*
 * Adapts the ribbon controls (RibbonTab, RibbonButton and RibbonPanel) and objects shown in a
 * PropertyGrid for translation. The static ControlHelper reads and writes text, tooltips and names
 * of the ribbon controls through type tests. It also builds a "type_name" key for a ribbon control
 * and turns any other object into empty strings or no-ops. DynamicTypeDescriptionProvider hands
 * out a LocalizedTypeDescriptor, which wraps every property in a LocalizedPropertyDescriptor whose
 * texts and enum converter are looked up through LanguageManager on each read.
 * DynamicPropertyDescriptor instead translates once per GetProperties call and freezes the results
 * as attributes on DecoratedPropertyDescriptor wrappers; value access in both wrapper kinds goes
 * straight to the original descriptor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Collections.Generic;
using OfficeToolStrip;
using System.ComponentModel;
using System.Windows.Forms;

namespace Renlevik
{
    /// <summary>
    /// Hilfsklasse zur eindeutigen Identifikation und Textbehandlung von Controls
    /// </summary>
    public static class ControlHelper
    {
        /// <summary>
        /// Erstellt einen eindeutigen Schlüssel für ein Ribbon-Control
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRibbonControlKey(object control)
        {
            // A null control yields an empty key rather than "_", so callers can test for
            // string.Empty to detect a missing control.
            if (control == null) return string.Empty;
            
            // The name comes from GetRibbonControlName, which already maps null names and
            // non-ribbon objects to empty; a RibbonButton named "btnSave" gives
            // "RibbonButton_btnSave", an unnamed one gives "RibbonButton_".
            string controlName = GetRibbonControlName(control);
            string typeName = control.GetType().Name;
            
            // The runtime type name is part of the key, so a tab and a button that share a Name
            // still get distinct keys.
            return $"{typeName}_{controlName}";
        }
        
        /// <summary>
        /// Prüft, ob ein Control ein Ribbon-Control ist
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRibbonControl(object control)
        {
            // Uses "is", so subclasses of the three ribbon types also count; any other object,
            // including null, returns false.
            return control is RibbonTab || control is RibbonButton || control is RibbonPanel;
        }
        
        /// <summary>
        /// Liest den Text eines Ribbon-Controls
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRibbonControlText(object control)
        {
            // Returns the control's Text as is, so a null Text comes back as null here, unlike the
            // name getter, which coalesces to empty.
            if (control is RibbonTab tab)
                return tab.Text;
            else if (control is RibbonButton button)
                return button.Text;
            else if (control is RibbonPanel panel)
                return panel.Text;
                
            // Reached for null and for every object that is not one of the three ribbon types.
            return string.Empty;
        }
        
        /// <summary>
        /// Setzt den Text eines Ribbon-Controls
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRibbonControlText(object control, string text)
        {
            // Objects of other types are silently ignored; nothing is thrown and nothing is
            // changed.
            if (control is RibbonTab tab)
                tab.Text = text;
            else if (control is RibbonButton button)
                button.Text = text;
            else if (control is RibbonPanel panel)
                panel.Text = text;
        }
        
        /// <summary>
        /// Liest den ToolTip eines RibbonButton
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRibbonButtonToolTip(object control)
        {
            // Only buttons carry a tooltip here; tabs and panels give an empty string.
            if (control is RibbonButton button)
                return button.ToolTip;
                
            return string.Empty;
        }
        
        /// <summary>
        /// Setzt den ToolTip eines RibbonButton
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRibbonButtonToolTip(object control, string toolTip)
        {
            // Non-button objects, including tabs and panels, are left unchanged.
            if (control is RibbonButton button)
                button.ToolTip = toolTip;
        }
        
        /// <summary>
        /// Liest den Namen eines Ribbon-Controls
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRibbonControlName(object control)
        {
            // The explicit null check makes the empty result for null obvious, although the type
            // tests below would also fail for null.
            if (control == null) return string.Empty;
            
            // Each branch coalesces a null Name to empty, so GetRibbonControlKey never receives
            // null.
            if (control is RibbonTab tab)
                return tab.Name ?? string.Empty;
            else if (control is RibbonPanel panel)
                return panel.Name ?? string.Empty;
            else if (control is RibbonButton button)
                return button.Name ?? string.Empty;
                
            return string.Empty;
        }
    }
    
    /// <summary>
    /// TypeDescriptionProvider, der Typinformationen dynamisch übersetzt
    /// </summary>
    public class DynamicTypeDescriptionProvider : TypeDescriptionProvider
    {
        /// <summary>
        /// Provider that was registered for the type when this instance was built; all descriptor
        /// requests are forwarded to it before wrapping.
        /// </summary>
        private readonly TypeDescriptionProvider _baseProvider;
        /// <summary>
        /// Page prefix passed on unchanged to every LocalizedTypeDescriptor and from there into
        /// each translation key.
        /// </summary>
        private readonly string _pageName;
        /// <summary>
        /// Type given at construction; its Name, not the type of the instance being described, is
        /// used for the key prefix.
        /// </summary>
        private readonly Type _objectType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicTypeDescriptionProvider(Type type, string pageName)
            : base(TypeDescriptor.GetProvider(type))
        {
            // Asked again here rather than kept from the base call, because the base class does
            // not expose the parent provider it was given.
            _baseProvider = TypeDescriptor.GetProvider(type);
            _pageName = pageName;
            _objectType = type;
        }
        
        /// <summary>
        /// Creates a fresh wrapper for every call, so each request from a PropertyGrid or
        /// TypeDescriptor gets localized descriptors built from the current base descriptor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // Hole den Standard-TypeDescriptor
            var standardDescriptor = _baseProvider.GetTypeDescriptor(objectType, instance);
            
            // Wrapper erstellen, um die Properties zu übersetzen
            return new LocalizedTypeDescriptor(standardDescriptor, _objectType, _pageName);
        }
    }
    
    /// <summary>
    /// TypeDescriptor, der Properties dynamisch übersetzt
    /// </summary>
    public class LocalizedTypeDescriptor : CustomTypeDescriptor
    {
        private readonly Type _objectType;
        private readonly string _pageName;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LocalizedTypeDescriptor(ICustomTypeDescriptor parent, Type objectType, string pageName)
            : base(parent)
        {
            _objectType = objectType;
            _pageName = pageName;
        }
        
        /// <summary>
        /// Wraps every property without filtering, so the count and order of properties match the
        /// base collection and only their texts and enum converters change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Hole die Standard-Properties
            var standardProperties = base.GetProperties(attributes);
            
            // Erstelle eine neue Collection für die Rückgabe
            var newProperties = new List<PropertyDescriptor>();
            
            // Übersetze jede Property
            foreach (PropertyDescriptor prop in standardProperties)
            {
                // Each wrapper receives the type and page this descriptor was built with;
                // translation itself is deferred until a caller reads DisplayName, Category or
                // Description.
                var localizedProp = new LocalizedPropertyDescriptor(prop, _objectType, _pageName);
                newProperties.Add(localizedProp);
            }
            
            // A new collection is returned on each call, so later changes to it do not affect the
            // base descriptor.
            return new PropertyDescriptorCollection(newProperties.ToArray());
        }
    }
    
    /// <summary>
    /// PropertyDescriptor, der die Property-Attribute zur Laufzeit übersetzt
    /// </summary>
    public class LocalizedPropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor _original;
        private readonly Type _componentType;
        private readonly string _pageName;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LocalizedPropertyDescriptor(PropertyDescriptor original, Type componentType, string pageName)
            : base(original)
        {
            _original = original;
            _componentType = componentType;
            _pageName = pageName;
        }
        
        /// <summary>
        /// For page "Settings", type "GridOptions" and suffix "Category" this yields
        /// "Settings.GridOptions.Category"; the property name is not part of the key and is passed
        /// to Translate as a separate argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetTranslationKey(string suffix)
        {
            // Verwende den Typnamen zur dynamischen Generierung des Übersetzungsschlüssels
            return $"{_pageName}.{_componentType.Name}.{suffix}";
        }
        
        // Überschreibe die Attribute mit übersetzten Versionen
        public override string DisplayName
        {
            // Evaluated on every read, so a language switch shows up the next time a grid asks for
            // the text; the original display name is passed as the third argument.
            get { return LanguageManager.Translate(GetTranslationKey("DisplayName"), this.Name, _original.DisplayName); }
        }
        
        public override string Category
        {
            get { return LanguageManager.Translate(GetTranslationKey("Category"), this.Name, _original.Category); }
        }
        
        public override string Description
        {
            get { return LanguageManager.Translate(GetTranslationKey("Description"), this.Name, _original.Description); }
        }
        
        public override TypeConverter Converter
        {
            get 
            { 
                // Enum properties get a new LocalizedEnumConverter on each access, keyed by the
                // same page name; all other types keep the original converter.
                if (PropertyType.IsEnum)
                {
                    // Für Enum-Typen einen LocalizedEnumConverter zurückgeben
                    return new LocalizedEnumConverter(PropertyType, _pageName);
                }
                return _original.Converter; 
            }
        }
        
        /// <summary>
        /// These members and the methods below forward straight to the wrapped descriptor, so
        /// reading, writing, resetting and serializing values behave exactly as without
        /// localization.
        /// </summary>
        public override Type ComponentType { get { return _original.ComponentType; } }
        public override bool IsReadOnly { get { return _original.IsReadOnly; } }
        public override Type PropertyType { get { return _original.PropertyType; } }
        
        public override bool CanResetValue(object component)
        {
            return _original.CanResetValue(component);
        }
        
        public override object GetValue(object component)
        {
            return _original.GetValue(component);
        }
        
        public override void ResetValue(object component)
        {
            _original.ResetValue(component);
        }
        
        public override void SetValue(object component, object value)
        {
            _original.SetValue(component, value);
        }
        
        public override bool ShouldSerializeValue(object component)
        {
            return _original.ShouldSerializeValue(component);
        }
    }
    
    /// <summary>
    /// Dynamischer TypeDescriptor, der Typ- und Property-Beschreibungen live übersetzt
    /// </summary>
    public class DynamicPropertyDescriptor : CustomTypeDescriptor
    {
        /// <summary>
        /// Page name passed as the first argument to every Translate call in GetProperties.
        /// </summary>
        private readonly string _pageName;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicPropertyDescriptor(ICustomTypeDescriptor parent, string pageName)
            : base(parent)
        {
            _pageName = pageName;
        }
        /// <summary>
        /// This and the following overrides only call the base class, which forwards to the parent
        /// descriptor, so everything except the property list is unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override AttributeCollection GetAttributes()
        {
            return base.GetAttributes();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetClassName()
        {
            return base.GetClassName();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetComponentName()
        {
            return base.GetComponentName();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TypeConverter GetConverter()
        {
            return base.GetConverter();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EventDescriptor GetDefaultEvent()
        {
            return base.GetDefaultEvent();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PropertyDescriptor GetDefaultProperty()
        {
            return base.GetDefaultProperty();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object GetEditor(Type editorBaseType)
        {
            return base.GetEditor(editorBaseType);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return base.GetEvents(attributes);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EventDescriptorCollection GetEvents()
        {
            return base.GetEvents();
        }
        
        /// <summary>
        /// Keys are the component name plus "." plus the property name, e.g. "grid1.Width", with
        /// ".Category" or ".Description" added for those texts. A null component name gives keys
        /// such as ".Width". Each call builds fresh descriptors, so the current language applies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Hole die Standard-Properties
            var standardProperties = base.GetProperties(attributes);
            
            // Erstelle eine neue Collection
            var newProperties = new List<PropertyDescriptor>();
            
            // Übersetze jede Property-Beschreibung und Typname
            foreach (PropertyDescriptor prop in standardProperties)
            {
                // Hole den Namen der Komponente
                string compName = GetComponentName();
                
                // Erstelle einen schlüssel basierend auf der Komponente
                string displayNameKey = compName + "." + prop.Name;
                // The ".Category" and ".Description" suffixes keep these keys apart from the
                // display-name key of the same property.
                string categoryKey = compName + "." + prop.Name + ".Category";
                string descriptionKey = compName + "." + prop.Name + ".Description";
                
                // Übersetze die Attribute
                string displayName = LanguageManager.Translate(_pageName, displayNameKey, prop.DisplayName);
                // The property's existing Category and Description serve as the third argument, so
                // a property without them passes null.
                string category = LanguageManager.Translate(_pageName, categoryKey, prop.Category);
                string description = LanguageManager.Translate(_pageName, descriptionKey, prop.Description);
                
                // Erstelle ein neues PropertyDescriptor mit übersetzten Attributen
                var attrs = new List<Attribute>
                {
                    new DisplayNameAttribute(displayName),
                    new CategoryAttribute(category),
                    new DescriptionAttribute(description)
                };
                
                // The new DisplayName, Category and Description attributes are given to the base
                // constructor, which combines them with the original property's attributes; the
                // texts are fixed when this runs, unlike the lazily translated
                // LocalizedPropertyDescriptor.
                newProperties.Add(new DecoratedPropertyDescriptor(prop, attrs.ToArray()));
            }
            
            // Order and count of properties match the base collection; only the three text
            // attributes differ.
            return new PropertyDescriptorCollection(newProperties.ToArray());
        }
        
        /// <summary>
        /// Returns the owner the parent reports, so edits through the decorated descriptors still
        /// reach the real object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return base.GetPropertyOwner(pd);
        }
    }
    
    /// <summary>
    /// PropertyDescriptor mit modifizierten Attributen
    /// </summary>
    public class DecoratedPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Original descriptor that every value operation and type query is forwarded to; only the
        /// attribute set differs from it.
        /// </summary>
        private readonly PropertyDescriptor _baseProperty;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DecoratedPropertyDescriptor(PropertyDescriptor baseProperty, Attribute[] attrs)
            : base(baseProperty, attrs)
        {
            _baseProperty = baseProperty;
        }
        
        /// <summary>
        /// Type and read-only information come from the wrapped descriptor, so wrapping never makes
        /// a property writable or changes its type.
        /// </summary>
        public override Type ComponentType { get { return _baseProperty.ComponentType; } }
        public override bool IsReadOnly { get { return _baseProperty.IsReadOnly; } }
        public override Type PropertyType { get { return _baseProperty.PropertyType; } }
        
        /// <summary>
        /// Reset, get, set and serialize are plain forwards, so value behavior is identical to the
        /// undecorated property.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return _baseProperty.CanResetValue(component);
        }
        
        public override object GetValue(object component)
        {
            return _baseProperty.GetValue(component);
        }
        
        public override void ResetValue(object component)
        {
            _baseProperty.ResetValue(component);
        }
        
        public override void SetValue(object component, object value)
        {
            _baseProperty.SetValue(component, value);
        }
        
        public override bool ShouldSerializeValue(object component)
        {
            return _baseProperty.ShouldSerializeValue(component);
        }
    }
}
