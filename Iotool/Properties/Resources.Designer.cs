namespace Iotool.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Iotool.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ApplicationHeaderText {
            get { return ResourceManager.GetString("ApplicationHeaderText", resourceCulture); }
        }

        internal static string ErrorActiveScript {
            get { return ResourceManager.GetString("ErrorActiveScript", resourceCulture); }
        }

        internal static string InitXMLOverrideTime {
            get { return ResourceManager.GetString("InitXMLOverrideTime", resourceCulture); }
        }

        internal static string InitXMLOverrideValue {
            get { return ResourceManager.GetString("InitXMLOverrideValue", resourceCulture); }
        }

        internal static string InitXMLSignalName {
            get { return ResourceManager.GetString("InitXMLSignalName", resourceCulture); }
        }

        internal static string InitXMLStartTimeOffset {
            get { return ResourceManager.GetString("InitXMLStartTimeOffset", resourceCulture); }
        }

        internal static string InvalidScriptValue {
            get { return ResourceManager.GetString("InvalidScriptValue", resourceCulture); }
        }

        internal static string PleaseLoadScript {
            get { return ResourceManager.GetString("PleaseLoadScript", resourceCulture); }
        }

        internal static string ScriptEditorHeaderText {
            get { return ResourceManager.GetString("ScriptEditorHeaderText", resourceCulture); }
        }

        internal static string ScriptEmpty {
            get { return ResourceManager.GetString("ScriptEmpty", resourceCulture); }
        }

        internal static string ScriptError {
            get { return ResourceManager.GetString("ScriptError", resourceCulture); }
        }

        internal static string ScriptNotification {
            get { return ResourceManager.GetString("ScriptNotification", resourceCulture); }
        }

        internal static string ScriptRunning {
            get { return ResourceManager.GetString("ScriptRunning", resourceCulture); }
        }

        internal static string SignalNameNotAvailable {
            get { return ResourceManager.GetString("SignalNameNotAvailable", resourceCulture); }
        }

        internal static string StartScript {
            get { return ResourceManager.GetString("StartScript", resourceCulture); }
        }

        internal static string XMLExt {
            get { return ResourceManager.GetString("XMLExt", resourceCulture); }
        }

        internal static string XMLFilter {
            get { return ResourceManager.GetString("XMLFilter", resourceCulture); }
        }
    }
}
