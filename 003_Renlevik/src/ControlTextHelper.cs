using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Renlevik
{
    /// <summary>
    /// Hilfsklasse für sichere Text-Operationen auf WinForms-Controls
    /// </summary>
    public static class ControlTextHelper
    {
        /// <summary>
        /// Liest den Text von einem Control (funktioniert für Label, Button, etc.)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetControlText(object control)
        {
            // Looking the property up by name lets this read any object with a public Text
            // property, not only Control types. A null control, a missing property or a null value
            // gives "", and any exception from the getter is swallowed, so callers never receive
            // null.
            try
            {
                var textProperty = control?.GetType().GetProperty("Text");
                return textProperty?.GetValue(control)?.ToString() ?? "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Setzt den Text von einem Control (funktioniert für Label, Button, etc.)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetControlText(object control, string text)
        {
            try
            {
                // Objects with no Text property or a read-only one are left unchanged, and no
                // exception leaves this method.
                var textProperty = control?.GetType().GetProperty("Text");
                if (textProperty?.CanWrite == true)
                {
                    textProperty.SetValue(control, text);
                }
            }
            catch
            {
                // Ignoriere Fehler beim Text setzen
            }
        }

        /// <summary>
        /// Liest den Namen von einem Control für bessere Fehlerdiagnose
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetControlName(object control)
        {
            try
            {
                // This uses the same reflection lookup as GetControlText, but only to label
                // diagnostics, so any failure returns "".
                var nameProperty = control?.GetType().GetProperty("Name");
                return nameProperty?.GetValue(control)?.ToString() ?? "";
            }
            catch
            {
                return "";
            }
        }
    }
}
