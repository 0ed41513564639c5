using System;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.ComponentModel;
using OfficeToolStrip;

namespace Renlevik
{
    /// <summary>
    /// Hauptsystem für Mehrsprachigkeit - nutzt die LanguageManager-Klasse
    /// </summary>
    public static class LanguageService
    {
        // =====================================================================
        // === INITIALISIERUNG ===
        // =====================================================================

        private static bool _isInitialized = false;
        /// <summary>
        /// This flag is reset in the static constructor before Initialize runs.
        /// </summary>
        private static bool _isTranslating = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static LanguageService()
        {
            _isInitialized = false;
            _isTranslating = false;
            
            // System initialisieren
            Initialize();
        }

        /// <summary>
        /// Initialisiert das Sprachsystem beim ersten Laden
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize()
        {
            // This guard keeps OnLanguageChanged from being subscribed twice, which would
            // retranslate every form twice per change. The static constructor already calls
            // Initialize, so later explicit calls return here.
            if (_isInitialized)
                return;

            Console.WriteLine("[LanguageService] Initialisierung startet...");

            // 🎧 Event-Handler für LanguageManager registrieren
            LanguageManager.LanguageChanged += OnLanguageChanged;

            // The flag is set only after the subscription succeeded, so an exception above leaves
            // initialization repeatable.
            _isInitialized = true;
            Console.WriteLine("[LanguageService] ✅ Initialisierung erfolgreich abgeschlossen!");
        }

        /// <summary>
        /// 🌍 Event-Handler für Sprachänderungen
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnLanguageChanged()
        {
            // Alle offenen Formulare aktualisieren
            foreach (Form form in Application.OpenForms)
            {
                // Only forms deriving from TranslatableForm are redrawn. Forms that are still
                // listed in OpenForms but already disposed are skipped.
                if (form is TranslatableForm translatableForm && !form.IsDisposed)
                {
                    translatableForm.ForceRetranslate();
                }
            }
        }

        /// <summary>
        /// 🎛️ Aktualisiert PropertyGrid-Texte explizit - nur PropertyGrids mit eigenem SelectedObject
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RefreshPropertyGrids(Control parent, string pageName)
        {
            foreach (Control child in parent.Controls)
            {
                // Grids with nothing selected are skipped. The selected type is registered under
                // the page name before the grid is retranslated, so its keys are known when
                // translation runs.
                if (child is PropertyGrid propertyGrid && propertyGrid.SelectedObject != null)
                {
                    // Type für automatische Registrierung ermitteln
                    var selectedType = propertyGrid.SelectedObject.GetType();
                    LanguageManager.RegisterTypeForLocalization(selectedType, pageName);
                    
                    // PropertyGrid explizit aktualisieren
                    TranslationHelper.ApplyPropertyGridTranslation(propertyGrid, pageName);
                }
                
                // Rekursiv für Container-Controls
                if (child.HasChildren)
                {
                    // Recursion finds grids nested inside panels, tab pages and other containers.
                    RefreshPropertyGrids(child, pageName);
                }
            }
        }

        /// <summary>
        /// 🎯 Scannt alle Formulare im aktuellen Assembly und in allen geladenen Assemblies
        /// Diese Methode SOLLTE am START der Anwendung aufgerufen werden!
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AutoRegisterAllForms()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var allTypes = assembly.GetTypes();
            var formTypes = new List<Type>();

            // Zuerst alle Formulare sammeln
            foreach (var type in allTypes)
            {
                if (type.IsSubclassOf(typeof(Form)) && !type.IsAbstract)
                {
                    formTypes.Add(type);
                }
            }

            // Event-Handler für automatisches Scannen neuer Formulare registrieren
            Application.ApplicationExit += (s, e) => { };
            // Assemblies loaded after this call are scanned as well. The handler stays subscribed
            // for the life of the AppDomain.
            AppDomain.CurrentDomain.AssemblyLoad += (s, e) =>
            {
                // Neue Assemblies automatisch scannen
                ScanAssemblyForForms(e.LoadedAssembly);
            };

            // Alle bereits geladenen Assemblies scannen
            foreach (var loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // This covers assemblies that were loaded before the handler above was attached.
                ScanAssemblyForForms(loadedAssembly);
            }
        }

        /// <summary>
        /// Scannt ein Assembly nach Form-Typen
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ScanAssemblyForForms(Assembly assembly)
        {
            try
            {
                // GetTypes can throw, for example when an assembly has unresolved dependencies.
                // The catch logs the error and skips that whole assembly instead of stopping the
                // scan of the others.
                var types = assembly.GetTypes();
                foreach (var type in types)
                {
                    // Abstract form types cannot be instantiated, so they are excluded.
                    if (type.IsSubclassOf(typeof(Form)) && !type.IsAbstract)
                    {
                        InterceptFormConstructor(type);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[LanguageService] ⚠️ Fehler beim Scannen von Assembly {assembly.FullName}: {ex.Message}");
            }
        }

        /// <summary>
        /// Fängt den Formular-Konstruktor ab - Platz for additional optimization
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InterceptFormConstructor(Type formType)
        {
            // Only a public parameterless constructor is looked up here.
            var constructor = formType.GetConstructor(Type.EmptyTypes);
            if (constructor == null)
                return; // Formular hat keinen parameter-losen Konstruktor
        }

        // =====================================================================
        // === HELPER-CLASSES ===
        // =====================================================================
        
        private class FormInfo
        {
            public ToolTip ToolTip { get; set; }
            public string PageName { get; set; }
        }
    }
}
