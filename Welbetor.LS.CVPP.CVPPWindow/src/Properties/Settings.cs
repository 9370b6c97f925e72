/*
 * Holds user-scoped settings that remember where the main window, log detail window, parameter
 * list window, parameter editor and easy editor were placed, and two of their sizes. Every entry
 * defaults to "-10000, -10000", which converts to a point or size whose both parts are -10000.
 * WindowController.Non_Setting_User_Property_Value uses the same number, so SetWindowLocation and
 * SetWindowSize leave a window at its own default until a real value has been stored. Values are
 * read and written through the ApplicationSettingsBase indexer on the shared Default instance.
 */
namespace Welbetor.LS.CVPP.CVPPWindow.Properties
{
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.4.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        
        /// <summary>
        /// Built once when the class is first used, and wrapped by
        /// ApplicationSettingsBase.Synchronized so that property access from different threads is
        /// synchronized on one shared instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Single shared instance used by every caller; assigned values stay in memory until Save
        /// is called on it.
        /// </summary>
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Main window the windowing coordinates.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10000, -10000")]
        public global::System.Drawing.Point MainWindowLocatioon
        {
            get
            {
                // The indexer key must match the property name exactly, including its spelling, or
                // the setting lookup fails; the stored object is cast back to Point.
                return ((global::System.Drawing.Point)(this["MainWindowLocatioon"]));
            }
            set
            {
                // Stores the point in memory only; it reaches the user config file when Save runs.
                this["MainWindowLocatioon"] = value;
            }
        }

        /// <summary>
        /// Main window the windowing Size.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10000, -10000")]
        public global::System.Drawing.Size MainWindowSize
        {
            get
            {
                // The default string gives a Size of -10000 by -10000, which SetWindowSize treats
                // as "not set" and so keeps the window's own width and height.
                return ((global::System.Drawing.Size)(this["MainWindowSize"]));
            }
            set
            {
                this["MainWindowSize"] = value;
            }
        }

        /// <summary>
        /// Post process parameter editor the windowing coordinates.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10000, -10000")]
        public global::System.Drawing.Point PostProcessParameterEditorLocation
        {
            get
            {
                // Same pattern as the other point settings: a key that matches the property name,
                // and a cast back to Point.
                return ((global::System.Drawing.Point)(this["PostProcessParameterEditorLocation"]));
            }
            set
            {
                this["PostProcessParameterEditorLocation"] = value;
            }
        }

        /// <summary>
        /// Post process parameter list window the windowing coordinates.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10000, -10000")]
        public global::System.Drawing.Point PostProcessParameterListWindowLocation
        {
            get
            {
                // Read back as a Point; an untouched value of (-10000, -10000) means no position
                // has been saved yet.
                return ((global::System.Drawing.Point)(this["PostProcessParameterListWindowLocation"]));
            }
            set
            {
                this["PostProcessParameterListWindowLocation"] = value;
            }
        }

        /// <summary>
        /// log detail window the windowing coordinates.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10000, -10000")]
        public global::System.Drawing.Point PostProcessLogDetailWindowLocation
        {
            get
            {
                // The key string must stay equal to the property name for the lookup to succeed.
                return ((global::System.Drawing.Point)(this["PostProcessLogDetailWindowLocation"]));
            }
            set
            {
                this["PostProcessLogDetailWindowLocation"] = value;
            }
        }

        /// <summary>
        /// log detail window the windowing size.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10000, -10000")]
        public global::System.Drawing.Size PostProcessLogDetailWindowSize
        {
            get
            {
                // Cast to Size; while it is still at the default, SetWindowSize skips both
                // dimensions because the width equals the sentinel.
                return ((global::System.Drawing.Size)(this["PostProcessLogDetailWindowSize"]));
            }
            set
            {
                this["PostProcessLogDetailWindowSize"] = value;
            }
        }

        /// <summary>
        /// PPP easy editor the windowing coordinates.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10000, -10000")]
        public global::System.Drawing.Point PPPEasyEditorLocation
        {
            get
            {
                // Read back as a Point; (-10000, -10000) means no position has been saved yet.
                return ((global::System.Drawing.Point)(this["PPPEasyEditorLocation"]));
            }
            set
            {
                this["PPPEasyEditorLocation"] = value;
            }
        }
    }
}
