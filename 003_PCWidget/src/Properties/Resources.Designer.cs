namespace PCWidget.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        public static System.Drawing.Bitmap APP_BAR_ICON {
            get {
                object obj = ResourceManager.GetObject(nameof(APP_BAR_ICON), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Icon APP_ICON {
            get {
                object obj = ResourceManager.GetObject(nameof(APP_ICON), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon APP_ICON_INFO {
            get {
                object obj = ResourceManager.GetObject(nameof(APP_ICON_INFO), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static byte[] CALIBRATION_01 {
            get {
                object obj = ResourceManager.GetObject(nameof(CALIBRATION_01), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] CALIBRATION_02 {
            get {
                object obj = ResourceManager.GetObject(nameof(CALIBRATION_02), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] CALIBRATION_03 {
            get {
                object obj = ResourceManager.GetObject(nameof(CALIBRATION_03), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] CALIBRATION_04 {
            get {
                object obj = ResourceManager.GetObject(nameof(CALIBRATION_04), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static System.Drawing.Bitmap CAUTION_ICON {
            get {
                object obj = ResourceManager.GetObject(nameof(CAUTION_ICON), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static byte[] combine_csv {
            get {
                object obj = ResourceManager.GetObject(nameof(combine_csv), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] EAS_01 {
            get {
                object obj = ResourceManager.GetObject(nameof(EAS_01), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static System.Drawing.Bitmap ERROR_ICON {
            get {
                object obj = ResourceManager.GetObject(nameof(ERROR_ICON), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static byte[] IMMERSIVE_ANIME_FULL {
            get {
                object obj = ResourceManager.GetObject(nameof(IMMERSIVE_ANIME_FULL), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] IMP_01 {
            get {
                object obj = ResourceManager.GetObject(nameof(IMP_01), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] INZONE_LOGO_ANIME {
            get {
                object obj = ResourceManager.GetObject(nameof(INZONE_LOGO_ANIME), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] libba {
            get {
                object obj = ResourceManager.GetObject(nameof(libba), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] libcrypto_1_1_x64 {
            get {
                object obj = ResourceManager.GetObject("libcrypto-1_1-x64", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] MEARSURING {
            get {
                object obj = ResourceManager.GetObject(nameof(MEARSURING), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static System.Drawing.Bitmap MENU_APPSYNC {
            get {
                object obj = ResourceManager.GetObject(nameof(MENU_APPSYNC), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MENU_BUDS {
            get {
                object obj = ResourceManager.GetObject(nameof(MENU_BUDS), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MENU_HEADSET {
            get {
                object obj = ResourceManager.GetObject(nameof(MENU_HEADSET), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MENU_IE {
            get {
                object obj = ResourceManager.GetObject(nameof(MENU_IE), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MENU_KEYBORD {
            get {
                object obj = ResourceManager.GetObject(nameof(MENU_KEYBORD), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MENU_MONITOR {
            get {
                object obj = ResourceManager.GetObject(nameof(MENU_MONITOR), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MENU_MONITOR_2 {
            get {
                object obj = ResourceManager.GetObject(nameof(MENU_MONITOR_2), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MENU_MOUSE {
            get {
                object obj = ResourceManager.GetObject(nameof(MENU_MOUSE), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static byte[] STANDARD_ANIME_FULL {
            get {
                object obj = ResourceManager.GetObject(nameof(STANDARD_ANIME_FULL), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] TOUCH_01_APNG {
            get {
                object obj = ResourceManager.GetObject(nameof(TOUCH_01_APNG), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] vcruntime140 {
            get {
                object obj = ResourceManager.GetObject(nameof(vcruntime140), resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PCWidget.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
