/*
 * Serves the application's localized text: each public string property passes a fixed key,
 * matching its own name, to one shared ResourceManager and returns what GetString finds for the
 * culture held in resourceCulture. The manager is built on the first read of any property, through
 * the ResourceManager getter, and reused for the rest of the process, so no lookup or assembly
 * probing happens before that first read. While resourceCulture is null, each lookup uses the
 * calling thread's CurrentUICulture; once Culture is set, every later read from any caller uses
 * that culture instead. No string value is cached here, so text already handed out keeps its
 * language until the caller reads the property again.
 */
namespace PCWidget.Properties {
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは ResGen または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringResources {
        
        /// <summary>
        /// The one manager all properties share. It stays null until the ResourceManager getter
        /// first runs and is never reset afterwards, so the base name and assembly chosen there
        /// hold for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture override read by every getter. Its default is null, which GetString treats as
        /// the calling thread's CurrentUICulture at the moment of the call. While this stays null,
        /// two threads with different UI cultures can therefore read different languages from the
        /// same property.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Internal, so code outside this assembly cannot create an instance. Every member is
        /// static and reads no instance state, so an instance would offer nothing that the class
        /// itself does not.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュ済みの ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            // Creates the manager on first use from the base name of the embedded resources and
            // the assembly that holds this class; satellite assemblies for other cultures are
            // found relative to that assembly. The constructor only records these values, so a
            // wrong base name or missing neutral resources do not fail here. They surface later,
            // as a MissingManifestResourceException from the first GetString call. Marking the
            // member editor-browsable Advanced only hides it from code completion by default; it
            // stays public and callable, so a caller can look up a key that is chosen at run time.
            get {
                // No lock guards this test, so two threads making their first read at the same
                // moment may each build a manager. The later assignment is kept and the other is
                // dropped. Both were built from the same base name and assembly, so they return
                // the same strings.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PCWidget.Properties.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                // Every string property calls this getter on each read; after the first call it
                // costs one reference test before the lookup.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このクラスで使用するカルチャをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            // Null until a caller assigns a culture. Null has a meaning here: follow the thread's
            // UI culture at each lookup, rather than a fixed language.
            get {
                return resourceCulture;
            }
            // Assignment is unsynchronized and process-wide: it changes the culture for every
            // later read on every thread, and does nothing to text already returned. Example:
            // after Culture is set to ja-JP, reading STR_BUTTON_OK asks the ja-JP resources first,
            // then ja, then the neutral table in the main assembly, and takes the first that holds
            // the key. Assigning null again returns to each thread's UI culture. Assigning the
            // invariant culture reads only the neutral table.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Every string property has this shape: one GetString call with a fixed key and the shared
        /// culture, and the result is returned as is, with no caching, trimming or formatting. Two
        /// reads of the same property can therefore differ if Culture or the thread's UI culture
        /// changed between them. The class is marked as non-user code, so a debugger stepping under
        /// Just My Code steps over these getters.
        /// </summary>
        public static string STR_ACTUATION_POINT {
            get {
                // GetString returns null rather than throwing when no resource set on the fallback
                // path holds the key. An entry deleted from the table while this property remains
                // therefore still compiles, and yields null at run time.
                return ResourceManager.GetString("STR_ACTUATION_POINT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal decides what is read, not the property name. Renaming only the property
        /// keeps reading the same entry; changing only the literal points the property at another
        /// entry, which may not exist.
        /// </summary>
        public static string STR_ACTUATION_POINT_SUB_TITLE {
            get {
                return ResourceManager.GetString("STR_ACTUATION_POINT_SUB_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// An entry that exists with an empty value comes back as an empty string, not null. Only a
        /// key missing from every culture on the path yields null, so a caller that tests for null
        /// treats a blank entry as found.
        /// </summary>
        public static string STR_AFTER_SIGNIN {
            get {
                return ResourceManager.GetString("STR_AFTER_SIGNIN", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_AGREE and STR_DISAGREE are read independently. If a satellite culture holds only one
        /// of them, the other falls back to the neutral table, and the pair comes back in two
        /// languages.
        /// </summary>
        public static string STR_AGREE {
            get {
                return ResourceManager.GetString("STR_AGREE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup takes resourceCulture, not CultureInfo.CurrentCulture. With no override, the
        /// text follows the UI culture, so a thread's number and date formatting culture never
        /// decides which language comes back.
        /// </summary>
        public static string STR_AMBIENT {
            get {
                return ResourceManager.GetString("STR_AMBIENT", resourceCulture);
            }
        }
        
        public static string STR_AMBIENT_SOUND_CONTROL {
            get {
                return ResourceManager.GetString("STR_AMBIENT_SOUND_CONTROL", resourceCulture);
            }
        }
        
        public static string STR_AMBIENT_SOUND_CONTROL_OPERATION_SETTINGS {
            get {
                return ResourceManager.GetString("STR_AMBIENT_SOUND_CONTROL_OPERATION_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_AMBIENT_SOUND_LEVEL {
            get {
                return ResourceManager.GetString("STR_AMBIENT_SOUND_LEVEL", resourceCulture);
            }
        }
        
        /// <summary>
        /// If the table stores a non-string object under a key, GetString throws
        /// InvalidOperationException instead of returning it. Every key these properties read must
        /// therefore be a string entry.
        /// </summary>
        public static string STR_ANGLE_SNAP {
            get {
                return ResourceManager.GetString("STR_ANGLE_SNAP", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys match whole names only. STR_AP never finds STR_AP_RESTORE_DEFAULTS or any longer
        /// entry that starts with the same letters, and the reverse holds as well.
        /// </summary>
        public static string STR_AP {
            get {
                return ResourceManager.GetString("STR_AP", resourceCulture);
            }
        }
        
        public static string STR_AP_RESTORE_DEFAULTS {
            get {
                return ResourceManager.GetString("STR_AP_RESTORE_DEFAULTS", resourceCulture);
            }
        }

        /// <summary>
        /// Whichever property is read first builds the shared manager, and all later reads use it.
        /// The order in which properties are first read therefore has no effect on the text
        /// returned.
        /// </summary>
        public static string STR_APP_AUTO_LAUNCH {
            get {
                return ResourceManager.GetString("STR_APP_AUTO_LAUNCH", resourceCulture);
            }
        }
        
        public static string STR_APP_FULL_NAME {
            get {
                return ResourceManager.GetString("STR_APP_FULL_NAME", resourceCulture);
            }
        }
        
        public static string STR_APP_INFO {
            get {
                return ResourceManager.GetString("STR_APP_INFO", resourceCulture);
            }
        }
        
        public static string STR_APP_NAME {
            get {
                return ResourceManager.GetString("STR_APP_NAME", resourceCulture);
            }
        }
        
        public static string STR_APP_OPEN {
            get {
                return ResourceManager.GetString("STR_APP_OPEN", resourceCulture);
            }
        }
        
        public static string STR_APP_QUIT {
            get {
                return ResourceManager.GetString("STR_APP_QUIT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The STR_APP_SYNC keys share a prefix only by naming; the table has no groups. An extra
        /// entry added to the .resx can be reached only through a new property, or by passing its
        /// key directly to ResourceManager.GetString.
        /// </summary>
        public static string STR_APP_SYNC {
            get {
                return ResourceManager.GetString("STR_APP_SYNC", resourceCulture);
            }
        }
        
        public static string STR_APP_SYNC_CREATE {
            get {
                return ResourceManager.GetString("STR_APP_SYNC_CREATE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal is used exactly as spelled, STR_APP_SYNC_SERECT_APPLICATION included. A
        /// caller that builds the name in code and spells it any other way gets null from GetString
        /// instead of this text.
        /// </summary>
        public static string STR_APP_SYNC_SERECT_APPLICATION {
            get {
                return ResourceManager.GetString("STR_APP_SYNC_SERECT_APPLICATION", resourceCulture);
            }
        }
        
        public static string STR_APP_SYNC_SETTINGS {
            get {
                return ResourceManager.GetString("STR_APP_SYNC_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        /// The manager keeps the resource set of each culture it has loaded. Once the first read in
        /// a culture has loaded that set, later reads such as this one in the same culture are
        /// in-memory lookups, with no further assembly probing.
        /// </summary>
        public static string STR_APP_UPDATE {
            get {
                return ResourceManager.GetString("STR_APP_UPDATE", resourceCulture);
            }
        }
        
        /// <summary>
        /// A satellite culture that lacks this key is not an error. The lookup moves to the parent
        /// culture and then to the neutral resources, and returns null only when all of them lack
        /// the key.
        /// </summary>
        public static string STR_APP_UPDATE_DL_PROGRESS {
            get {
                return ResourceManager.GetString("STR_APP_UPDATE_DL_PROGRESS", resourceCulture);
            }
        }
        
        public static string STR_APP_UPDATE_NOTE {
            get {
                return ResourceManager.GetString("STR_APP_UPDATE_NOTE", resourceCulture);
            }
        }
        
        public static string STR_APP_UPDATE_STATE {
            get {
                return ResourceManager.GetString("STR_APP_UPDATE_STATE", resourceCulture);
            }
        }
        
        public static string STR_APP_VERSION {
            get {
                return ResourceManager.GetString("STR_APP_VERSION", resourceCulture);
            }
        }
        
        public static string STR_APPLICATION {
            get {
                return ResourceManager.GetString("STR_APPLICATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and its _LAST_STATE, _OFF and _ON variants are four lookups, each made in the
        /// culture in force at its own moment. If Culture is set between two of the reads, the four
        /// texts can come back in different languages.
        /// </summary>
        public static string STR_AUTO_BLUETOOTH_ON_SETTINGS {
            get {
                return ResourceManager.GetString("STR_AUTO_BLUETOOTH_ON_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_AUTO_BLUETOOTH_ON_SETTINGS_LAST_STATE {
            get {
                return ResourceManager.GetString("STR_AUTO_BLUETOOTH_ON_SETTINGS_LAST_STATE", resourceCulture);
            }
        }
        
        public static string STR_AUTO_BLUETOOTH_ON_SETTINGS_OFF {
            get {
                return ResourceManager.GetString("STR_AUTO_BLUETOOTH_ON_SETTINGS_OFF", resourceCulture);
            }
        }
        
        public static string STR_AUTO_BLUETOOTH_ON_SETTINGS_ON {
            get {
                return ResourceManager.GetString("STR_AUTO_BLUETOOTH_ON_SETTINGS_ON", resourceCulture);
            }
        }
        
        public static string STR_AUTO_GAIN_CONTROL {
            get {
                return ResourceManager.GetString("STR_AUTO_GAIN_CONTROL", resourceCulture);
            }
        }
        
        /// <summary>
        /// The base key and the minute variants below are distinct entries. Reading this property
        /// never returns or merges any variant's text.
        /// </summary>
        public static string STR_AUTO_POWER_OFF {
            get {
                return ResourceManager.GetString("STR_AUTO_POWER_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        /// The minute variants exist as separate properties for 5, 15, 30, 60 and 180. The number
        /// lives only in the key name, and no member here maps a minute count to a key, so a count
        /// such as 45 has no property to read.
        /// </summary>
        public static string STR_AUTO_POWER_OFF_15_MINUTE {
            get {
                return ResourceManager.GetString("STR_AUTO_POWER_OFF_15_MINUTE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Properties sit in the order of their key text, which puts 180 ahead of 30 and 5. Lookups
        /// go by name only, so this order has no effect on results.
        /// </summary>
        public static string STR_AUTO_POWER_OFF_180_MINUTE {
            get {
                return ResourceManager.GetString("STR_AUTO_POWER_OFF_180_MINUTE", resourceCulture);
            }
        }
        
        public static string STR_AUTO_POWER_OFF_30_MINUTE {
            get {
                return ResourceManager.GetString("STR_AUTO_POWER_OFF_30_MINUTE", resourceCulture);
            }
        }
        
        public static string STR_AUTO_POWER_OFF_5_MINUTE {
            get {
                return ResourceManager.GetString("STR_AUTO_POWER_OFF_5_MINUTE", resourceCulture);
            }
        }
        
        public static string STR_AUTO_POWER_OFF_60_MINUTE {
            get {
                return ResourceManager.GetString("STR_AUTO_POWER_OFF_60_MINUTE", resourceCulture);
            }
        }
        
        public static string STR_AUTO_TURN_OFF {
            get {
                return ResourceManager.GetString("STR_AUTO_TURN_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_BATTERY_LEVEL and its _CHARGING_CASE, _CHECK, _CHECK_CHARGING_CASE, _CHECK_L,
        /// _CHECK_R, _L and _R variants are eight separate keys, each looked up on its own. None of
        /// these getters reads any level value; they return only the text stored under the key.
        /// </summary>
        public static string STR_BATTERY_LEVEL {
            get {
                return ResourceManager.GetString("STR_BATTERY_LEVEL", resourceCulture);
            }
        }
        
        public static string STR_BATTERY_LEVEL_CHARGING_CASE {
            get {
                return ResourceManager.GetString("STR_BATTERY_LEVEL_CHARGING_CASE", resourceCulture);
            }
        }
        
        public static string STR_BATTERY_LEVEL_CHECK {
            get {
                return ResourceManager.GetString("STR_BATTERY_LEVEL_CHECK", resourceCulture);
            }
        }
        
        public static string STR_BATTERY_LEVEL_CHECK_CHARGING_CASE {
            get {
                return ResourceManager.GetString("STR_BATTERY_LEVEL_CHECK_CHARGING_CASE", resourceCulture);
            }
        }
        
        public static string STR_BATTERY_LEVEL_CHECK_L {
            get {
                return ResourceManager.GetString("STR_BATTERY_LEVEL_CHECK_L", resourceCulture);
            }
        }
        
        public static string STR_BATTERY_LEVEL_CHECK_R {
            get {
                return ResourceManager.GetString("STR_BATTERY_LEVEL_CHECK_R", resourceCulture);
            }
        }
        
        public static string STR_BATTERY_LEVEL_L {
            get {
                return ResourceManager.GetString("STR_BATTERY_LEVEL_L", resourceCulture);
            }
        }
        
        public static string STR_BATTERY_LEVEL_R {
            get {
                return ResourceManager.GetString("STR_BATTERY_LEVEL_R", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only text is returned, and no connection state is read here. Choosing between this key
        /// and STR_BLUETOOTH_UNCONNECTED is left to the caller.
        /// </summary>
        public static string STR_BLUETOOTH_CONNECTED {
            get {
                return ResourceManager.GetString("STR_BLUETOOTH_CONNECTED", resourceCulture);
            }
        }
        
        public static string STR_BLUETOOTH_INCOMING_PERMISSION {
            get {
                return ResourceManager.GetString("STR_BLUETOOTH_INCOMING_PERMISSION", resourceCulture);
            }
        }
        
        public static string STR_BLUETOOTH_LICENSE {
            get {
                return ResourceManager.GetString("STR_BLUETOOTH_LICENSE", resourceCulture);
            }
        }
        
        public static string STR_BLUETOOTH_MODE {
            get {
                return ResourceManager.GetString("STR_BLUETOOTH_MODE", resourceCulture);
            }
        }
        
        public static string STR_BLUETOOTH_OFF {
            get {
                return ResourceManager.GetString("STR_BLUETOOTH_OFF", resourceCulture);
            }
        }
        
        public static string STR_BLUETOOTH_PAIRING {
            get {
                return ResourceManager.GetString("STR_BLUETOOTH_PAIRING", resourceCulture);
            }
        }

        /// <summary>
        /// This key is mixed case, unlike the all-capital STR_BLUETOOTH_ keys around it. The
        /// manager is never set to ignore case, so the lookup matches only this exact casing; a
        /// name spelled STR_BLUETOOTH_SETTINGS does not find this entry.
        /// </summary>
        public static string STR_Bluetooth_SETTINGS {
            get {
                return ResourceManager.GetString("STR_Bluetooth_SETTINGS", resourceCulture);
            }
        }

        public static string STR_BLUETOOTH_SOUND_QUALITY {
            get {
                return ResourceManager.GetString("STR_BLUETOOTH_SOUND_QUALITY", resourceCulture);
            }
        }
        
        public static string STR_BLUETOOTH_SOUND_QUALITY_MODE_CONNECTION {
            get {
                return ResourceManager.GetString("STR_BLUETOOTH_SOUND_QUALITY_MODE_CONNECTION", resourceCulture);
            }
        }
        
        public static string STR_BLUETOOTH_SOUND_QUALITY_MODE_SOUND_QUALITY {
            get {
                return ResourceManager.GetString("STR_BLUETOOTH_SOUND_QUALITY_MODE_SOUND_QUALITY", resourceCulture);
            }
        }
        
        public static string STR_BLUETOOTH_UNCONNECTED {
            get {
                return ResourceManager.GetString("STR_BLUETOOTH_UNCONNECTED", resourceCulture);
            }
        }
        
        public static string STR_BODY_INFORMATION {
            get {
                return ResourceManager.GetString("STR_BODY_INFORMATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// The STR_BUTTON_ properties return label text only and are not tied to any control. The
        /// same key can be read for any number of buttons, and each read does its own lookup.
        /// </summary>
        public static string STR_BUTTON_APPLY {
            get {
                return ResourceManager.GetString("STR_BUTTON_APPLY", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_ASSIGNMENT_SETTINGS {
            get {
                return ResourceManager.GetString("STR_BUTTON_ASSIGNMENT_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_BACK {
            get {
                return ResourceManager.GetString("STR_BUTTON_BACK", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_CALIBRATION_START {
            get {
                return ResourceManager.GetString("STR_BUTTON_CALIBRATION_START", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_BUTTON_CANCEL is one of several keys built around CANCEL, alongside
        /// STR_CALIBRATION_STEP1_CANCEL, STR_CALIBRATION_STEP2_CANCEL, STR_CANCEL_HRTF and
        /// STR_UPDATE_CANCEL. Each is a distinct entry, and no text is shared between them here.
        /// </summary>
        public static string STR_BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("STR_BUTTON_CANCEL", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_CHANGE_TOUCH_SENSOR_FUNCTION {
            get {
                return ResourceManager.GetString("STR_BUTTON_CHANGE_TOUCH_SENSOR_FUNCTION", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_DISCARD_CHANGES {
            get {
                return ResourceManager.GetString("STR_BUTTON_DISCARD_CHANGES", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_ESA_START {
            get {
                return ResourceManager.GetString("STR_BUTTON_ESA_START", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_HRTF_DELETE {
            get {
                return ResourceManager.GetString("STR_BUTTON_HRTF_DELETE", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_HRTF_SETTINGS {
            get {
                return ResourceManager.GetString("STR_BUTTON_HRTF_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_IMPRESS_DELETE {
            get {
                return ResourceManager.GetString("STR_BUTTON_IMPRESS_DELETE", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_IMPRESS_SETTINGS {
            get {
                return ResourceManager.GetString("STR_BUTTON_IMPRESS_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_LATER {
            get {
                return ResourceManager.GetString("STR_BUTTON_LATER", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_BUTTON_MACRO_ALL_DELETE and STR_CHECK_DELETE_ALL_MACROS are separate entries. This
        /// class does not link a label to a confirmation text, so each is read through its own
        /// property.
        /// </summary>
        public static string STR_BUTTON_MACRO_ALL_DELETE {
            get {
                return ResourceManager.GetString("STR_BUTTON_MACRO_ALL_DELETE", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_MACRO_START_RECORDING {
            get {
                return ResourceManager.GetString("STR_BUTTON_MACRO_START_RECORDING", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_MACRO_STOP_RECORDING {
            get {
                return ResourceManager.GetString("STR_BUTTON_MACRO_STOP_RECORDING", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_MEASUREMENT_START {
            get {
                return ResourceManager.GetString("STR_BUTTON_MEASUREMENT_START", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_NEXT {
            get {
                return ResourceManager.GetString("STR_BUTTON_NEXT", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_NO {
            get {
                return ResourceManager.GetString("STR_BUTTON_NO", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_OK {
            get {
                return ResourceManager.GetString("STR_BUTTON_OK", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_QUIT {
            get {
                return ResourceManager.GetString("STR_BUTTON_QUIT", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_RECALIBRATE {
            get {
                return ResourceManager.GetString("STR_BUTTON_RECALIBRATE", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_RECREATE {
            get {
                return ResourceManager.GetString("STR_BUTTON_RECREATE", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_REGISTRATION {
            get {
                return ResourceManager.GetString("STR_BUTTON_REGISTRATION", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_REMEASUREMENT {
            get {
                return ResourceManager.GetString("STR_BUTTON_REMEASUREMENT", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_SAVE {
            get {
                return ResourceManager.GetString("STR_BUTTON_SAVE", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_SKIP {
            get {
                return ResourceManager.GetString("STR_BUTTON_SKIP", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_UPDATE_LATER {
            get {
                return ResourceManager.GetString("STR_BUTTON_UPDATE_LATER", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_UPDATE_NOW {
            get {
                return ResourceManager.GetString("STR_BUTTON_UPDATE_NOW", resourceCulture);
            }
        }
        
        public static string STR_BUTTON_YES {
            get {
                return ResourceManager.GetString("STR_BUTTON_YES", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_CALIBRATION begins a set of keys that carry a step number in their names:
        /// START_STEP1 and START_STEP2, the STEP1_ and STEP2_ texts, and TITLE_START, TITLE_STEP1
        /// and TITLE_STEP2. The number selects a key only by spelling; there is no counter or index
        /// here.
        /// </summary>
        public static string STR_CALIBRATION {
            get {
                return ResourceManager.GetString("STR_CALIBRATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each step key is fixed at compile time. A caller that needs the text for step n at run
        /// time must form the name itself, for example n = 2 gives STR_CALIBRATION_START_STEP2, and
        /// pass it to ResourceManager.GetString, where a miss returns null.
        /// </summary>
        public static string STR_CALIBRATION_START_STEP1 {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_START_STEP1", resourceCulture);
            }
        }
        
        public static string STR_CALIBRATION_START_STEP2 {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_START_STEP2", resourceCulture);
            }
        }
        
        public static string STR_CALIBRATION_STEP1_CANCEL {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_STEP1_CANCEL", resourceCulture);
            }
        }
        
        public static string STR_CALIBRATION_STEP1_COMPLETE {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_STEP1_COMPLETE", resourceCulture);
            }
        }
        
        public static string STR_CALIBRATION_STEP1_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_STEP1_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_CALIBRATION_STEP1_NOTE {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_STEP1_NOTE", resourceCulture);
            }
        }
        
        public static string STR_CALIBRATION_STEP2_CANCEL {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_STEP2_CANCEL", resourceCulture);
            }
        }
        
        public static string STR_CALIBRATION_STEP2_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_STEP2_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_CALIBRATION_TITLE_START {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_TITLE_START", resourceCulture);
            }
        }
        
        public static string STR_CALIBRATION_TITLE_STEP1 {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_TITLE_STEP1", resourceCulture);
            }
        }
        
        public static string STR_CALIBRATION_TITLE_STEP2 {
            get {
                return ResourceManager.GetString("STR_CALIBRATION_TITLE_STEP2", resourceCulture);
            }
        }
        
        public static string STR_CANCEL_HRTF {
            get {
                return ResourceManager.GetString("STR_CANCEL_HRTF", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_CHANGE_TOUCH_SENSOR_FUNCTION has a twin with a STR_BUTTON_ prefix, plus three
        /// suffixed forms (_BUTTON_OK, _BUTTON_RESET, _TITLE). All five are independent lookups,
        /// with no storage shared between them in this class.
        /// </summary>
        public static string STR_CHANGE_TOUCH_SENSOR_FUNCTION {
            get {
                return ResourceManager.GetString("STR_CHANGE_TOUCH_SENSOR_FUNCTION", resourceCulture);
            }
        }
        
        public static string STR_CHANGE_TOUCH_SENSOR_FUNCTION_BUTTON_OK {
            get {
                return ResourceManager.GetString("STR_CHANGE_TOUCH_SENSOR_FUNCTION_BUTTON_OK", resourceCulture);
            }
        }
        
        public static string STR_CHANGE_TOUCH_SENSOR_FUNCTION_BUTTON_RESET {
            get {
                return ResourceManager.GetString("STR_CHANGE_TOUCH_SENSOR_FUNCTION_BUTTON_RESET", resourceCulture);
            }
        }
        
        public static string STR_CHANGE_TOUCH_SENSOR_FUNCTION_TITLE {
            get {
                return ResourceManager.GetString("STR_CHANGE_TOUCH_SENSOR_FUNCTION_TITLE", resourceCulture);
            }
        }
        
        public static string STR_CHARGING_CASE {
            get {
                return ResourceManager.GetString("STR_CHARGING_CASE", resourceCulture);
            }
        }
        
        public static string STR_CHAT_MIX {
            get {
                return ResourceManager.GetString("STR_CHAT_MIX", resourceCulture);
            }
        }
        
        public static string STR_CHECK_DELETE_ALL_MACROS {
            get {
                return ResourceManager.GetString("STR_CHECK_DELETE_ALL_MACROS", resourceCulture);
            }
        }
        
        public static string STR_CHECK_REMOVE_CHANGES {
            get {
                return ResourceManager.GetString("STR_CHECK_REMOVE_CHANGES", resourceCulture);
            }
        }
        
        
        public static string STR_CHECKBOX_SHORTCUT {
            get {
                return ResourceManager.GetString("STR_CHECKBOX_SHORTCUT", resourceCulture);
            }
        }
        
        public static string STR_CLEAR_HRTF_COMPLETE {
            get {
                return ResourceManager.GetString("STR_CLEAR_HRTF_COMPLETE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal must match the .resx entry character for character;
        /// STR_IMPRESS_COMFIRM_APPLY further down is spelled the same way. Changing the spelling in
        /// only one place, the property literal or the table entry, leaves GetString returning
        /// null.
        /// </summary>
        public static string STR_COMFIRM_APPLY_HRTF {
            get {
                return ResourceManager.GetString("STR_COMFIRM_APPLY_HRTF", resourceCulture);
            }
        }
        
        public static string STR_CONFIRM_OVERWRITE_PROFILE {
            get {
                return ResourceManager.GetString("STR_CONFIRM_OVERWRITE_PROFILE", resourceCulture);
            }
        }
        
        public static string STR_CONFIRM_OVERWRITE_PROFILE_WITH_WARNING {
            get {
                return ResourceManager.GetString("STR_CONFIRM_OVERWRITE_PROFILE_WITH_WARNING", resourceCulture);
            }
        }
        
        /// <summary>
        /// The STR_CONTROL_ keys are plain text entries. Which one a caller reads is decided
        /// outside this class, which only maps each name to its stored text.
        /// </summary>
        public static string STR_CONTROL_AMBIENT {
            get {
                return ResourceManager.GetString("STR_CONTROL_AMBIENT", resourceCulture);
            }
        }
        
        public static string STR_CONTROL_CUSTOM {
            get {
                return ResourceManager.GetString("STR_CONTROL_CUSTOM", resourceCulture);
            }
        }
        
        public static string STR_CONTROL_CUSTUM_FUNCTION {
            get {
                return ResourceManager.GetString("STR_CONTROL_CUSTUM_FUNCTION", resourceCulture);
            }
        }
        
        public static string STR_CONTROL_CVOLUME {
            get {
                return ResourceManager.GetString("STR_CONTROL_CVOLUME", resourceCulture);
            }
        }
        
        public static string STR_CONTROL_GAME_CHAT {
            get {
                return ResourceManager.GetString("STR_CONTROL_GAME_CHAT", resourceCulture);
            }
        }
        
        public static string STR_CONTROL_MODE_AT_START_UP {
            get {
                return ResourceManager.GetString("STR_CONTROL_MODE_AT_START_UP", resourceCulture);
            }
        }
        
        public static string STR_CONTROL_NONE {
            get {
                return ResourceManager.GetString("STR_CONTROL_NONE", resourceCulture);
            }
        }
        
        public static string STR_CONTROL_PLAYBACK {
            get {
                return ResourceManager.GetString("STR_CONTROL_PLAYBACK", resourceCulture);
            }
        }
        
        public static string STR_COPYRIGHT {
            get {
                return ResourceManager.GetString("STR_COPYRIGHT", resourceCulture);
            }
        }
        
        public static string STR_CORRECTION {
            get {
                return ResourceManager.GetString("STR_CORRECTION", resourceCulture);
            }
        }
        
        public static string STR_DELETE_APP_SYNC_SET {
            get {
                return ResourceManager.GetString("STR_DELETE_APP_SYNC_SET", resourceCulture);
            }
        }
        
        public static string STR_DELETE_SOUND_PROFILE {
            get {
                return ResourceManager.GetString("STR_DELETE_SOUND_PROFILE", resourceCulture);
            }
        }
        
        public static string STR_DEVICE_IS_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("STR_DEVICE_IS_NOT_CONNECTED", resourceCulture);
            }
        }
        
        public static string STR_DEVICE_IS_NOT_CONNECTED_DESCRIPTION_HEADSET {
            get {
                return ResourceManager.GetString("STR_DEVICE_IS_NOT_CONNECTED_DESCRIPTION_HEADSET", resourceCulture);
            }
        }
        
        public static string STR_DISAGREE {
            get {
                return ResourceManager.GetString("STR_DISAGREE", resourceCulture);
            }
        }
        
        public static string STR_DISPLAY_SETTINGS {
            get {
                return ResourceManager.GetString("STR_DISPLAY_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_DO_NOT_SHOW {
            get {
                return ResourceManager.GetString("STR_DO_NOT_SHOW", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_DPI and STR_DPI_VALUE come back exactly as stored. These getters take no arguments
        /// and never format, so if an entry holds placeholders, filling them is the caller's job.
        /// </summary>
        public static string STR_DPI {
            get {
                return ResourceManager.GetString("STR_DPI", resourceCulture);
            }
        }
        
        public static string STR_DPI_VALUE {
            get {
                return ResourceManager.GetString("STR_DPI_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_DRC is followed by _HIGH, _LOW and _OFF: three settings need three properties.
        /// Another level would need both a new table entry and a new property before it could be
        /// read this way.
        /// </summary>
        public static string STR_DRC {
            get {
                return ResourceManager.GetString("STR_DRC", resourceCulture);
            }
        }
        
        public static string STR_DRC_HIGH {
            get {
                return ResourceManager.GetString("STR_DRC_HIGH", resourceCulture);
            }
        }
        
        public static string STR_DRC_LOW {
            get {
                return ResourceManager.GetString("STR_DRC_LOW", resourceCulture);
            }
        }
        
        public static string STR_DRC_OFF {
            get {
                return ResourceManager.GetString("STR_DRC_OFF", resourceCulture);
            }
        }
        
        public static string STR_EQ_AXIS_IMMERSION {
            get {
                return ResourceManager.GetString("STR_EQ_AXIS_IMMERSION", resourceCulture);
            }
        }
        
        public static string STR_EQ_AXIS_VICTORY {
            get {
                return ResourceManager.GetString("STR_EQ_AXIS_VICTORY", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_EQ_LABEL_0 and the MINUS_6, MINUS_12, PLUS_6 and PLUS_12 labels are five entries
        /// whose numbers appear only in their key names. No method here turns a value such as -6
        /// into STR_EQ_LABEL_MINUS_6.
        /// </summary>
        public static string STR_EQ_LABEL_0 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_0", resourceCulture);
            }
        }
        
        /// <summary>
        /// The frequency labels run from _1 to _10 and sit in text order, so _10 falls between _1
        /// and _2. Nothing here indexes them, so code that walks the ten labels by number must
        /// either build names such as STR_EQ_LABEL_FREQUENCY_7 itself or list the ten properties.
        /// </summary>
        public static string STR_EQ_LABEL_FREQUENCY_1 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_FREQUENCY_1", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_FREQUENCY_10 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_FREQUENCY_10", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_FREQUENCY_2 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_FREQUENCY_2", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_FREQUENCY_3 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_FREQUENCY_3", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_FREQUENCY_4 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_FREQUENCY_4", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_FREQUENCY_5 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_FREQUENCY_5", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_FREQUENCY_6 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_FREQUENCY_6", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_FREQUENCY_7 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_FREQUENCY_7", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_FREQUENCY_8 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_FREQUENCY_8", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_FREQUENCY_9 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_FREQUENCY_9", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_MINUS_12 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_MINUS_12", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_MINUS_6 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_MINUS_6", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_PLUS_12 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_PLUS_12", resourceCulture);
            }
        }
        
        public static string STR_EQ_LABEL_PLUS_6 {
            get {
                return ResourceManager.GetString("STR_EQ_LABEL_PLUS_6", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each preset has a name key STR_EQ_PRESET_X and a description key
        /// STR_EQ_PRESET_DESCRIPTION_X, for X in BASS_BOOST, CUSTOM, FLAT, FPS1, FPS2, FPS3,
        /// IMMERSION_FLAT and MUSIC_VIDEO. The pairing exists only in the names, so a name entry
        /// without a matching description entry leaves the description lookup returning null.
        /// </summary>
        public static string STR_EQ_PRESET_BASS_BOOST {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_BASS_BOOST", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_CUSTOM {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_CUSTOM", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_DESCRIPTION_BASS_BOOST {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_DESCRIPTION_BASS_BOOST", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_DESCRIPTION_CUSTOM {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_DESCRIPTION_CUSTOM", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_DESCRIPTION_FLAT {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_DESCRIPTION_FLAT", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_DESCRIPTION_FPS1 {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_DESCRIPTION_FPS1", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_DESCRIPTION_FPS2 {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_DESCRIPTION_FPS2", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_DESCRIPTION_FPS3 {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_DESCRIPTION_FPS3", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_DESCRIPTION_IMMERSION_FLAT {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_DESCRIPTION_IMMERSION_FLAT", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_DESCRIPTION_MUSIC_VIDEO {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_DESCRIPTION_MUSIC_VIDEO", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_FLAT {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_FLAT", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_FPS1 {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_FPS1", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_FPS2 {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_FPS2", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_FPS3 {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_FPS3", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_IMMERSION_FLAT {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_IMMERSION_FLAT", resourceCulture);
            }
        }
        
        public static string STR_EQ_PRESET_MUSIC_VIDEO {
            get {
                return ResourceManager.GetString("STR_EQ_PRESET_MUSIC_VIDEO", resourceCulture);
            }
        }
        
        public static string STR_EQ_TOOLTIP_MINUS {
            get {
                return ResourceManager.GetString("STR_EQ_TOOLTIP_MINUS", resourceCulture);
            }
        }
        
        public static string STR_EQ_TOOLTIP_PLUS {
            get {
                return ResourceManager.GetString("STR_EQ_TOOLTIP_PLUS", resourceCulture);
            }
        }
        
        public static string STR_EQ_TOOLTIP_ZERO {
            get {
                return ResourceManager.GetString("STR_EQ_TOOLTIP_ZERO", resourceCulture);
            }
        }
        
        public static string STR_EQUALIZER {
            get {
                return ResourceManager.GetString("STR_EQUALIZER", resourceCulture);
            }
        }
        
        /// <summary>
        /// The STR_ERROR_HRTF_ keys NETWORK, OTHER and STRAGE are three entries. This class does
        /// not map an error kind to a key, so the caller picks one for a failure, and any name it
        /// builds must keep this exact spelling.
        /// </summary>
        public static string STR_ERROR_HRTF_NETWORK {
            get {
                return ResourceManager.GetString("STR_ERROR_HRTF_NETWORK", resourceCulture);
            }
        }
        
        public static string STR_ERROR_HRTF_OTHER {
            get {
                return ResourceManager.GetString("STR_ERROR_HRTF_OTHER", resourceCulture);
            }
        }
        
        public static string STR_ERROR_HRTF_STRAGE {
            get {
                return ResourceManager.GetString("STR_ERROR_HRTF_STRAGE", resourceCulture);
            }
        }
        
        public static string STR_ERROR_MODE_IS_BLUETOOTH {
            get {
                return ResourceManager.GetString("STR_ERROR_MODE_IS_BLUETOOTH", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading an error text never raises an error for a missing key. GetString returns null
        /// instead, so code that shows this value while the entry is absent receives null in place
        /// of text.
        /// </summary>
        public static string STR_ERROR_NO_DRIVER {
            get {
                return ResourceManager.GetString("STR_ERROR_NO_DRIVER", resourceCulture);
            }
        }
        
        public static string STR_ERROR_NOT_CONNECTED_DEVICE {
            get {
                return ResourceManager.GetString("STR_ERROR_NOT_CONNECTED_DEVICE", resourceCulture);
            }
        }
        
        public static string STR_ERROR_NOT_CONNECTED_MOUSE {
            get {
                return ResourceManager.GetString("STR_ERROR_NOT_CONNECTED_MOUSE", resourceCulture);
            }
        }
        
        public static string STR_ERROR_OTHER {
            get {
                return ResourceManager.GetString("STR_ERROR_OTHER", resourceCulture);
            }
        }
        
        public static string STR_ERROR_PP_NETWORK_ERROR {
            get {
                return ResourceManager.GetString("STR_ERROR_PP_NETWORK_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_ERROR_PROFILE_CANT_CREATE_OVER_LIST and the five PROFILE keys after it form a group
        /// by prefix only. Each property is independent, and removing one entry from the table
        /// affects only that entry's reads.
        /// </summary>
        public static string STR_ERROR_PROFILE_CANT_CREATE_OVER_LIST {
            get {
                return ResourceManager.GetString("STR_ERROR_PROFILE_CANT_CREATE_OVER_LIST", resourceCulture);
            }
        }
        
        public static string STR_ERROR_PROFILE_CANT_IMPORT_OVER_LIST {
            get {
                return ResourceManager.GetString("STR_ERROR_PROFILE_CANT_IMPORT_OVER_LIST", resourceCulture);
            }
        }
        
        public static string STR_ERROR_PROFILE_EXPORT_OTHER_ERROR {
            get {
                return ResourceManager.GetString("STR_ERROR_PROFILE_EXPORT_OTHER_ERROR", resourceCulture);
            }
        }
        
        public static string STR_ERROR_PROFILE_EXPORT_STRAGE {
            get {
                return ResourceManager.GetString("STR_ERROR_PROFILE_EXPORT_STRAGE", resourceCulture);
            }
        }
        
        public static string STR_ERROR_PROFILE_FILE_CANT_READ {
            get {
                return ResourceManager.GetString("STR_ERROR_PROFILE_FILE_CANT_READ", resourceCulture);
            }
        }
        
        public static string STR_ERROR_PROFILE_IMPORT_OTHER_ERROR {
            get {
                return ResourceManager.GetString("STR_ERROR_PROFILE_IMPORT_OTHER_ERROR", resourceCulture);
            }
        }
        
        public static string STR_ERROR_REBOOT {
            get {
                return ResourceManager.GetString("STR_ERROR_REBOOT", resourceCulture);
            }
        }
        
        public static string STR_ERROR_RX_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("STR_ERROR_RX_NOT_CONNECTED", resourceCulture);
            }
        }
        
        public static string STR_ERROR_RX_NOT_CONNECTED_AND_MODE_TWS {
            get {
                return ResourceManager.GetString("STR_ERROR_RX_NOT_CONNECTED_AND_MODE_TWS", resourceCulture);
            }
        }
        
        public static string STR_ERROR_RX_NOT_CONNECTED_TWS {
            get {
                return ResourceManager.GetString("STR_ERROR_RX_NOT_CONNECTED_TWS", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and its STR_ERROR_TITLE_ counterpart, like the RX_NOT_CONNECTED and USB_PORT
        /// pairs, split a message into a body entry and a title entry. The two reads are
        /// independent, so they can resolve to different languages if only one is translated for
        /// the current culture.
        /// </summary>
        public static string STR_ERROR_SLIDE_SWITCH_IS_PS5 {
            get {
                return ResourceManager.GetString("STR_ERROR_SLIDE_SWITCH_IS_PS5", resourceCulture);
            }
        }
        
        public static string STR_ERROR_SUPPORTED_OS {
            get {
                return ResourceManager.GetString("STR_ERROR_SUPPORTED_OS", resourceCulture);
            }
        }
        
        public static string STR_ERROR_TITLE_MODE_IS_BLUETOOTH {
            get {
                return ResourceManager.GetString("STR_ERROR_TITLE_MODE_IS_BLUETOOTH", resourceCulture);
            }
        }
        
        public static string STR_ERROR_TITLE_RX_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("STR_ERROR_TITLE_RX_NOT_CONNECTED", resourceCulture);
            }
        }
        
        public static string STR_ERROR_TITLE_SLIDE_SWITCH_IS_PS5 {
            get {
                return ResourceManager.GetString("STR_ERROR_TITLE_SLIDE_SWITCH_IS_PS5", resourceCulture);
            }
        }
        
        public static string STR_ERROR_TITLE_USB_PORT {
            get {
                return ResourceManager.GetString("STR_ERROR_TITLE_USB_PORT", resourceCulture);
            }
        }
        
        public static string STR_ERROR_USB_PORT {
            get {
                return ResourceManager.GetString("STR_ERROR_USB_PORT", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_ESA and the many STR_ESA_ keys after it are each a lookup of their own. Their order
        /// of declaration here has no bearing on the order in which they are used.
        /// </summary>
        public static string STR_ESA {
            get {
                return ResourceManager.GetString("STR_ESA", resourceCulture);
            }
        }
        
        public static string STR_ESA_ABSOLUTE {
            get {
                return ResourceManager.GetString("STR_ESA_ABSOLUTE", resourceCulture);
            }
        }
        
        public static string STR_ESA_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_ESA_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        /// The wearing errors come as _DISCONNECTED_LEFT and _DISCONNECTED_RIGHT, and as
        /// _FITTING_BOTH, _FITTING_LEFT and _FITTING_RIGHT. No DISCONNECTED_BOTH property exists,
        /// so covering both sides takes two reads or another entry.
        /// </summary>
        public static string STR_ESA_ERROR_WEARING_DISCONNECTED_LEFT {
            get {
                return ResourceManager.GetString("STR_ESA_ERROR_WEARING_DISCONNECTED_LEFT", resourceCulture);
            }
        }
        
        public static string STR_ESA_ERROR_WEARING_DISCONNECTED_RIGHT {
            get {
                return ResourceManager.GetString("STR_ESA_ERROR_WEARING_DISCONNECTED_RIGHT", resourceCulture);
            }
        }
        
        public static string STR_ESA_ERROR_WEARING_FITTING_BOTH {
            get {
                return ResourceManager.GetString("STR_ESA_ERROR_WEARING_FITTING_BOTH", resourceCulture);
            }
        }
        
        public static string STR_ESA_ERROR_WEARING_FITTING_LEFT {
            get {
                return ResourceManager.GetString("STR_ESA_ERROR_WEARING_FITTING_LEFT", resourceCulture);
            }
        }
        
        public static string STR_ESA_ERROR_WEARING_FITTING_RIGHT {
            get {
                return ResourceManager.GetString("STR_ESA_ERROR_WEARING_FITTING_RIGHT", resourceCulture);
            }
        }
        
        public static string STR_ESA_ERROR_WEARING_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("STR_ESA_ERROR_WEARING_NOT_AVAILABLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The completion keys (ABSOLUTE, RECOMMEND, RELATIVE) and the measuring descriptions
        /// (ABSOLUTE, RELATIVE, START) do not line up. RECOMMEND has no measuring counterpart and
        /// START has no completion counterpart, so one list of suffixes cannot walk both sets.
        /// </summary>
        public static string STR_ESA_MEASUREMENT_COMPLETE_ABSOLUTE {
            get {
                return ResourceManager.GetString("STR_ESA_MEASUREMENT_COMPLETE_ABSOLUTE", resourceCulture);
            }
        }
        
        public static string STR_ESA_MEASUREMENT_COMPLETE_RECOMMEND {
            get {
                return ResourceManager.GetString("STR_ESA_MEASUREMENT_COMPLETE_RECOMMEND", resourceCulture);
            }
        }
        
        public static string STR_ESA_MEASUREMENT_COMPLETE_RELATIVE {
            get {
                return ResourceManager.GetString("STR_ESA_MEASUREMENT_COMPLETE_RELATIVE", resourceCulture);
            }
        }
        
        public static string STR_ESA_MEASUREMENT_ERROR {
            get {
                return ResourceManager.GetString("STR_ESA_MEASUREMENT_ERROR", resourceCulture);
            }
        }
        
        public static string STR_ESA_MEASURING_DESCRIPTION_ABSOLUTE {
            get {
                return ResourceManager.GetString("STR_ESA_MEASURING_DESCRIPTION_ABSOLUTE", resourceCulture);
            }
        }
        
        public static string STR_ESA_MEASURING_DESCRIPTION_RELATIVE {
            get {
                return ResourceManager.GetString("STR_ESA_MEASURING_DESCRIPTION_RELATIVE", resourceCulture);
            }
        }
        
        public static string STR_ESA_MEASURING_DESCRIPTION_START {
            get {
                return ResourceManager.GetString("STR_ESA_MEASURING_DESCRIPTION_START", resourceCulture);
            }
        }
        
        public static string STR_ESA_MEASURING_NOTE {
            get {
                return ResourceManager.GetString("STR_ESA_MEASURING_NOTE", resourceCulture);
            }
        }
        
        public static string STR_ESA_NOT_SEALED {
            get {
                return ResourceManager.GetString("STR_ESA_NOT_SEALED", resourceCulture);
            }
        }
        
        public static string STR_ESA_NOT_SEALED_NOTE {
            get {
                return ResourceManager.GetString("STR_ESA_NOT_SEALED_NOTE", resourceCulture);
            }
        }
        
        public static string STR_ESA_NOTE {
            get {
                return ResourceManager.GetString("STR_ESA_NOTE", resourceCulture);
            }
        }
        
        public static string STR_ESA_RECOMMENDED_SIZE {
            get {
                return ResourceManager.GetString("STR_ESA_RECOMMENDED_SIZE", resourceCulture);
            }
        }
        
        public static string STR_ESA_RELATIVE {
            get {
                return ResourceManager.GetString("STR_ESA_RELATIVE", resourceCulture);
            }
        }
        
        public static string STR_ESA_RELATIVE_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_ESA_RELATIVE_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_ESA_SEALED {
            get {
                return ResourceManager.GetString("STR_ESA_SEALED", resourceCulture);
            }
        }
        
        /// <summary>
        /// The size keys SS, S, M, L and LL appear in text order (L, LL, M, S, SS) rather than size
        /// order. Any mapping from a size value to one of these keys lives outside this class.
        /// </summary>
        public static string STR_ESA_SIZE_L {
            get {
                return ResourceManager.GetString("STR_ESA_SIZE_L", resourceCulture);
            }
        }
        
        public static string STR_ESA_SIZE_LL {
            get {
                return ResourceManager.GetString("STR_ESA_SIZE_LL", resourceCulture);
            }
        }
        
        public static string STR_ESA_SIZE_M {
            get {
                return ResourceManager.GetString("STR_ESA_SIZE_M", resourceCulture);
            }
        }
        
        public static string STR_ESA_SIZE_S {
            get {
                return ResourceManager.GetString("STR_ESA_SIZE_S", resourceCulture);
            }
        }
        
        public static string STR_ESA_SIZE_SS {
            get {
                return ResourceManager.GetString("STR_ESA_SIZE_SS", resourceCulture);
            }
        }
        
        public static string STR_ESA_TITLE {
            get {
                return ResourceManager.GetString("STR_ESA_TITLE", resourceCulture);
            }
        }
        
        public static string STR_ESA_TYPE_AND_SIZE {
            get {
                return ResourceManager.GetString("STR_ESA_TYPE_AND_SIZE", resourceCulture);
            }
        }
        
        public static string STR_ESA_TYPE_H {
            get {
                return ResourceManager.GetString("STR_ESA_TYPE_H", resourceCulture);
            }
        }
        
        /// <summary>
        /// The firmware update notes come in plain, _KEYBOARD and _MOUSE forms, for both BEFORE and
        /// NOT_COMPLETED. Culture fallback never changes the key, so a device form with no entry
        /// returns null rather than falling back to the plain key.
        /// </summary>
        public static string STR_FIRMWARE_UPDATE_NOTE_BEFORE {
            get {
                return ResourceManager.GetString("STR_FIRMWARE_UPDATE_NOTE_BEFORE", resourceCulture);
            }
        }
        
        public static string STR_FIRMWARE_UPDATE_NOTE_BEFORE_KEYBOARD {
            get {
                return ResourceManager.GetString("STR_FIRMWARE_UPDATE_NOTE_BEFORE_KEYBOARD", resourceCulture);
            }
        }
        
        public static string STR_FIRMWARE_UPDATE_NOTE_BEFORE_MOUSE {
            get {
                return ResourceManager.GetString("STR_FIRMWARE_UPDATE_NOTE_BEFORE_MOUSE", resourceCulture);
            }
        }
        
        public static string STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED {
            get {
                return ResourceManager.GetString("STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED", resourceCulture);
            }
        }
        
        public static string STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED_KEYBOARD {
            get {
                return ResourceManager.GetString("STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED_KEYBOARD", resourceCulture);
            }
        }
        
        public static string STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED_MOUSE {
            get {
                return ResourceManager.GetString("STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED_MOUSE", resourceCulture);
            }
        }
        
        public static string STR_FIRMWARE_UPDATE_STATUS_BEFORE {
            get {
                return ResourceManager.GetString("STR_FIRMWARE_UPDATE_STATUS_BEFORE", resourceCulture);
            }
        }
        
        public static string STR_FIRMWARE_UPDATE_STATUS_NOT_COMPLETED {
            get {
                return ResourceManager.GetString("STR_FIRMWARE_UPDATE_STATUS_NOT_COMPLETED", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_FNC_MODEL is read like every other key. Its text is whatever the resolved culture
        /// stores under that name, and no other value is merged into it here.
        /// </summary>
        public static string STR_FNC_MODEL {
            get {
                return ResourceManager.GetString("STR_FNC_MODEL", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_CHAT {
            get {
                return ResourceManager.GetString("STR_FUNCTION_CHAT", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_GAME {
            get {
                return ResourceManager.GetString("STR_FUNCTION_GAME", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_MIC {
            get {
                return ResourceManager.GetString("STR_FUNCTION_MIC", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_NC_SWITCHING {
            get {
                return ResourceManager.GetString("STR_FUNCTION_NC_SWITCHING", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_NEXT {
            get {
                return ResourceManager.GetString("STR_FUNCTION_NEXT", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_NONE {
            get {
                return ResourceManager.GetString("STR_FUNCTION_NONE", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_PLAY_PAUSE {
            get {
                return ResourceManager.GetString("STR_FUNCTION_PLAY_PAUSE", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_PREV {
            get {
                return ResourceManager.GetString("STR_FUNCTION_PREV", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_QUICK_ATTENTION {
            get {
                return ResourceManager.GetString("STR_FUNCTION_QUICK_ATTENTION", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_VOL_DOWN {
            get {
                return ResourceManager.GetString("STR_FUNCTION_VOL_DOWN", resourceCulture);
            }
        }
        
        public static string STR_FUNCTION_VOL_UP {
            get {
                return ResourceManager.GetString("STR_FUNCTION_VOL_UP", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_FW_UPDATE heads a run of keys whose suffixes name a device or a note number, such as
        /// _NOTE_2, _NOTE_2_KEYBOARD, _NOTE_MOUSE_DONGLE, _NOTE_MOUSE_MAIN and _NOTE_TWS. A missing
        /// variant does not fall back to STR_FW_UPDATE_NOTE, because fallback changes only the
        /// culture.
        /// </summary>
        public static string STR_FW_UPDATE {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE", resourceCulture);
            }
        }
        
        public static string STR_FW_UPDATE_DOWNLOADING {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_DOWNLOADING", resourceCulture);
            }
        }
        
        public static string STR_FW_UPDATE_INSTALLING {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_INSTALLING", resourceCulture);
            }
        }

        public static string STR_FW_UPDATE_NOTE {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_NOTE", resourceCulture);
            }
        }

        public static string STR_FW_UPDATE_NOTE_2 {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_NOTE_2", resourceCulture);
            }
        }

        public static string STR_FW_UPDATE_NOTE_2_KEYBOARD {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_NOTE_2_KEYBOARD", resourceCulture);
            }
        }

        public static string STR_FW_UPDATE_NOTE_2_MOUSE {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_NOTE_2_MOUSE", resourceCulture);
            }
        }

        public static string STR_FW_UPDATE_NOTE_KEYBOARD {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_NOTE_KEYBOARD", resourceCulture);
            }
        }

        public static string STR_FW_UPDATE_NOTE_MOUSE_DONGLE {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_NOTE_MOUSE_DONGLE", resourceCulture);
            }
        }

        public static string STR_FW_UPDATE_NOTE_MOUSE_MAIN {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_NOTE_MOUSE_MAIN", resourceCulture);
            }
        }

        public static string STR_FW_UPDATE_NOTE_TWS {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_NOTE_TWS", resourceCulture);
            }
        }

        public static string STR_FW_UPDATE_PROGRESS {
            get {
                return ResourceManager.GetString("STR_FW_UPDATE_PROGRESS", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_GAME_MODE and its _F4, _TAB and _WINDOWS forms name separate entries. The suffix is
        /// part of the key, and the getter does nothing with it beyond the lookup.
        /// </summary>
        public static string STR_GAME_MODE {
            get {
                return ResourceManager.GetString("STR_GAME_MODE", resourceCulture);
            }
        }
        
        public static string STR_GAME_MODE_F4 {
            get {
                return ResourceManager.GetString("STR_GAME_MODE_F4", resourceCulture);
            }
        }
        
        public static string STR_GAME_MODE_TAB {
            get {
                return ResourceManager.GetString("STR_GAME_MODE_TAB", resourceCulture);
            }
        }
        
        public static string STR_GAME_MODE_WINDOWS {
            get {
                return ResourceManager.GetString("STR_GAME_MODE_WINDOWS", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key has a lower-case l just before _SETTINGS. Lookups are case-sensitive, so the
        /// literal must keep that exact letter for the entry to be found.
        /// </summary>
        public static string STR_GENERALl_SETTINGS {
            get {
                return ResourceManager.GetString("STR_GENERALl_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_HEADSET_HW_BUTTON_SWITCHING_CONTROL {
            get {
                return ResourceManager.GetString("STR_HEADSET_HW_BUTTON_SWITCHING_CONTROL", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_HELP is the base of the STR_HELP_ family. Each help key pairs with a setting key
        /// only by name, as STR_HELP_DPI does with STR_DPI, and nothing here guarantees that both
        /// exist in a given culture.
        /// </summary>
        public static string STR_HELP {
            get {
                return ResourceManager.GetString("STR_HELP", resourceCulture);
            }
        }
        
        public static string STR_HELP_ACTUATION_POINT {
            get {
                return ResourceManager.GetString("STR_HELP_ACTUATION_POINT", resourceCulture);
            }
        }
        
        public static string STR_HELP_AMBIENT_SOUND_CONTROL_OPERATION_SETTINGS {
            get {
                return ResourceManager.GetString("STR_HELP_AMBIENT_SOUND_CONTROL_OPERATION_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_HELP_ANGLE_SNAP {
            get {
                return ResourceManager.GetString("STR_HELP_ANGLE_SNAP", resourceCulture);
            }
        }
        
        public static string STR_HELP_APP_SYNC {
            get {
                return ResourceManager.GetString("STR_HELP_APP_SYNC", resourceCulture);
            }
        }
        
        public static string STR_HELP_AUTO_GAIN_CONTROL {
            get {
                return ResourceManager.GetString("STR_HELP_AUTO_GAIN_CONTROL", resourceCulture);
            }
        }
        
        public static string STR_HELP_BATTERY_LEVEL_CHECK {
            get {
                return ResourceManager.GetString("STR_HELP_BATTERY_LEVEL_CHECK", resourceCulture);
            }
        }
        
        public static string STR_HELP_BLUETOOTH_INCOMING_PERMISSION {
            get {
                return ResourceManager.GetString("STR_HELP_BLUETOOTH_INCOMING_PERMISSION", resourceCulture);
            }
        }
        
        public static string STR_HELP_BLUETOOTH_SOUND_QUALITY {
            get {
                return ResourceManager.GetString("STR_HELP_BLUETOOTH_SOUND_QUALITY", resourceCulture);
            }
        }
        
        public static string STR_HELP_BUTTON {
            get {
                return ResourceManager.GetString("STR_HELP_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_HELP_CALIBRATION {
            get {
                return ResourceManager.GetString("STR_HELP_CALIBRATION", resourceCulture);
            }
        }
        
        public static string STR_HELP_CHANGE_TOUCH_SENSOR_FUNCTION {
            get {
                return ResourceManager.GetString("STR_HELP_CHANGE_TOUCH_SENSOR_FUNCTION", resourceCulture);
            }
        }
        
        /// <summary>
        /// The _LINK keys, this one as well as STR_HELP_DETAILS_LINK and STR_HELP_LINK_HELP_GUIDE,
        /// return stored text like the others. This class neither opens nor checks whatever they
        /// hold.
        /// </summary>
        public static string STR_HELP_CHANGE_TOUCH_SENSOR_FUNCTION_LINK {
            get {
                return ResourceManager.GetString("STR_HELP_CHANGE_TOUCH_SENSOR_FUNCTION_LINK", resourceCulture);
            }
        }
        
        public static string STR_HELP_DETAILS_HELP_GUIDE {
            get {
                return ResourceManager.GetString("STR_HELP_DETAILS_HELP_GUIDE", resourceCulture);
            }
        }
        
        public static string STR_HELP_DETAILS_LINK {
            get {
                return ResourceManager.GetString("STR_HELP_DETAILS_LINK", resourceCulture);
            }
        }
        
        public static string STR_HELP_DPI {
            get {
                return ResourceManager.GetString("STR_HELP_DPI", resourceCulture);
            }
        }
        
        public static string STR_HELP_DRC {
            get {
                return ResourceManager.GetString("STR_HELP_DRC", resourceCulture);
            }
        }
        
        public static string STR_HELP_EQ {
            get {
                return ResourceManager.GetString("STR_HELP_EQ", resourceCulture);
            }
        }
        
        public static string STR_HELP_ESA {
            get {
                return ResourceManager.GetString("STR_HELP_ESA", resourceCulture);
            }
        }
        
        public static string STR_HELP_GAME_MODE {
            get {
                return ResourceManager.GetString("STR_HELP_GAME_MODE", resourceCulture);
            }
        }
        
        public static string STR_HELP_HEADSET_HW_BUTTON_SWITCHING_CONTROL {
            get {
                return ResourceManager.GetString("STR_HELP_HEADSET_HW_BUTTON_SWITCHING_CONTROL", resourceCulture);
            }
        }
        
        public static string STR_HELP_HRTF {
            get {
                return ResourceManager.GetString("STR_HELP_HRTF", resourceCulture);
            }
        }
        
        public static string STR_HELP_IMPRESS {
            get {
                return ResourceManager.GetString("STR_HELP_IMPRESS", resourceCulture);
            }
        }
        
        public static string STR_HELP_KEY_ASSIGNMENT_SETTINGS {
            get {
                return ResourceManager.GetString("STR_HELP_KEY_ASSIGNMENT_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_HELP_LINK_HELP_GUIDE {
            get {
                return ResourceManager.GetString("STR_HELP_LINK_HELP_GUIDE", resourceCulture);
            }
        }
        
        public static string STR_HELP_LOD {
            get {
                return ResourceManager.GetString("STR_HELP_LOD", resourceCulture);
            }
        }
        
        public static string STR_HELP_MOTION_SYNC {
            get {
                return ResourceManager.GetString("STR_HELP_MOTION_SYNC", resourceCulture);
            }
        }
        
        public static string STR_HELP_NOTIFICATION_AND_VOICE_GUIDE {
            get {
                return ResourceManager.GetString("STR_HELP_NOTIFICATION_AND_VOICE_GUIDE", resourceCulture);
            }
        }
        
        public static string STR_HELP_PERFORMANCE_MODE {
            get {
                return ResourceManager.GetString("STR_HELP_PERFORMANCE_MODE", resourceCulture);
            }
        }
        
        public static string STR_HELP_POLLING_RATE {
            get {
                return ResourceManager.GetString("STR_HELP_POLLING_RATE", resourceCulture);
            }
        }
        
        public static string STR_HELP_PROFILE_KEYBOARD {
            get {
                return ResourceManager.GetString("STR_HELP_PROFILE_KEYBOARD", resourceCulture);
            }
        }
        
        public static string STR_HELP_PROFILE_KEYBOARD_MANAGEMENT {
            get {
                return ResourceManager.GetString("STR_HELP_PROFILE_KEYBOARD_MANAGEMENT", resourceCulture);
            }
        }
        
        public static string STR_HELP_PROFILE_MOUSE {
            get {
                return ResourceManager.GetString("STR_HELP_PROFILE_MOUSE", resourceCulture);
            }
        }
        
        public static string STR_HELP_PROFILE_MOUSE_MANAGEMENT {
            get {
                return ResourceManager.GetString("STR_HELP_PROFILE_MOUSE_MANAGEMENT", resourceCulture);
            }
        }
        
        public static string STR_HELP_PROFILE_SWITCHING_SETTINGS {
            get {
                return ResourceManager.GetString("STR_HELP_PROFILE_SWITCHING_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_HELP_RAPID_TRIGGER {
            get {
                return ResourceManager.GetString("STR_HELP_RAPID_TRIGGER", resourceCulture);
            }
        }
        
        public static string STR_HELP_SOUND_PROFILE_SETTINGS {
            get {
                return ResourceManager.GetString("STR_HELP_SOUND_PROFILE_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_HELP_VOICE_FOCUS {
            get {
                return ResourceManager.GetString("STR_HELP_VOICE_FOCUS", resourceCulture);
            }
        }
        
        public static string STR_HEX_NULL {
            get {
                return ResourceManager.GetString("STR_HEX_NULL", resourceCulture);
            }
        }
        
        /// <summary>
        /// The STR_HRTF_ keys include INSTALL_STEP1 to INSTALL_STEP3, each with a DESCRIPTION form,
        /// plus a NOTE form for step 1 only, and START_STEP1 and START_STEP2. Step numbers select
        /// keys only by spelling, so the three install steps take three properties for titles and
        /// three for descriptions.
        /// </summary>
        public static string STR_HRTF {
            get {
                return ResourceManager.GetString("STR_HRTF", resourceCulture);
            }
        }
        
        public static string STR_HRTF_COMPLETE {
            get {
                return ResourceManager.GetString("STR_HRTF_COMPLETE", resourceCulture);
            }
        }
        
        public static string STR_HRTF_CONFIGURED {
            get {
                return ResourceManager.GetString("STR_HRTF_CONFIGURED", resourceCulture);
            }
        }
        
        public static string STR_HRTF_HANDLING_EARPHOTO {
            get {
                return ResourceManager.GetString("STR_HRTF_HANDLING_EARPHOTO", resourceCulture);
            }
        }
        
        public static string STR_HRTF_INSTALL_STEP1 {
            get {
                return ResourceManager.GetString("STR_HRTF_INSTALL_STEP1", resourceCulture);
            }
        }
        
        public static string STR_HRTF_INSTALL_STEP1_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_HRTF_INSTALL_STEP1_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_HRTF_INSTALL_STEP1_NOTE {
            get {
                return ResourceManager.GetString("STR_HRTF_INSTALL_STEP1_NOTE", resourceCulture);
            }
        }
        
        public static string STR_HRTF_INSTALL_STEP2 {
            get {
                return ResourceManager.GetString("STR_HRTF_INSTALL_STEP2", resourceCulture);
            }
        }
        
        public static string STR_HRTF_INSTALL_STEP2_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_HRTF_INSTALL_STEP2_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_HRTF_INSTALL_STEP3 {
            get {
                return ResourceManager.GetString("STR_HRTF_INSTALL_STEP3", resourceCulture);
            }
        }
        
        public static string STR_HRTF_INSTALL_STEP3_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_HRTF_INSTALL_STEP3_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_HRTF_PROGRESS {
            get {
                return ResourceManager.GetString("STR_HRTF_PROGRESS", resourceCulture);
            }
        }
        
        public static string STR_HRTF_START_STEP1 {
            get {
                return ResourceManager.GetString("STR_HRTF_START_STEP1", resourceCulture);
            }
        }
        
        public static string STR_HRTF_START_STEP2 {
            get {
                return ResourceManager.GetString("STR_HRTF_START_STEP2", resourceCulture);
            }
        }
        
        public static string STR_HRTF_START_STEP2_PHOTO_HANDLING {
            get {
                return ResourceManager.GetString("STR_HRTF_START_STEP2_PHOTO_HANDLING", resourceCulture);
            }
        }
        
        public static string STR_HRTF_START_STEP2_WHY_TO_SHOOT {
            get {
                return ResourceManager.GetString("STR_HRTF_START_STEP2_WHY_TO_SHOOT", resourceCulture);
            }
        }
        
        public static string STR_HRTF_TITLE_INSTALL_360SSP {
            get {
                return ResourceManager.GetString("STR_HRTF_TITLE_INSTALL_360SSP", resourceCulture);
            }
        }
        
        public static string STR_HRTF_TITLE_SIGN_IN {
            get {
                return ResourceManager.GetString("STR_HRTF_TITLE_SIGN_IN", resourceCulture);
            }
        }
        
        public static string STR_HRTF_TITLE_START {
            get {
                return ResourceManager.GetString("STR_HRTF_TITLE_START", resourceCulture);
            }
        }
        
        public static string STR_HRTF_WHY_EARPHOTO {
            get {
                return ResourceManager.GetString("STR_HRTF_WHY_EARPHOTO", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every other key here, the STR_ILLUMINATION_ keys only return stored text. No getter
        /// writes anything, so reading them has no side effect beyond creating the manager on first
        /// use.
        /// </summary>
        public static string STR_ILLUMINATION_BRIGHTNESS {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_BRIGHTNESS", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_COLOR {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_COLOR", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_CUSTOM {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_CUSTOM", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_IN_PERFORMANCE_MODE {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_IN_PERFORMANCE_MODE", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_MODE {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_MODE", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_NOT_CONFIGURABLE {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_NOT_CONFIGURABLE", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_OFF {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_OFF", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_OFF_NOTE {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_OFF_NOTE", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET", resourceCulture);
            }
        }
        
        /// <summary>
        /// The fourteen preset keys, from BREATH to WAVE, are separate entries. A preset identifier
        /// held elsewhere has to be mapped to one of these names by the caller.
        /// </summary>
        public static string STR_ILLUMINATION_PRESET_BREATH {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_BREATH", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_CUSTOM1 {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_CUSTOM1", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_CUSTOM2 {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_CUSTOM2", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_CYCLE {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_CYCLE", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_FOUNTAIN {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_FOUNTAIN", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_INZONE1 {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_INZONE1", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_INZONE2 {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_INZONE2", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_LASER {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_LASER", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_REACTIVE {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_REACTIVE", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_RIPPLE {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_RIPPLE", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_SNAKE {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_SNAKE", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_STATIC {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_STATIC", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_TRAFFIC {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_TRAFFIC", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_PRESET_WAVE {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_PRESET_WAVE", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_SELECTSINGLECOLOR {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_SELECTSINGLECOLOR", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_SETTINGS {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_ILLUMINATION_SPEED {
            get {
                return ResourceManager.GetString("STR_ILLUMINATION_SPEED", resourceCulture);
            }
        }
        
        /// <summary>
        /// The caller chooses between keys such as STR_IMPRESS_ESA_COMPLETE_OK and
        /// STR_IMPRESS_ESA_COMPLETE_NG from an outcome this class never sees; each is a plain
        /// lookup.
        /// </summary>
        public static string STR_IMPRESS {
            get {
                return ResourceManager.GetString("STR_IMPRESS", resourceCulture);
            }
        }
        
        public static string STR_IMPRESS_COMFIRM_APPLY {
            get {
                return ResourceManager.GetString("STR_IMPRESS_COMFIRM_APPLY", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal STR_IMPRESS_CONFIGRED is spelled differently from STR_HRTF_CONFIGURED above.
        /// Code that builds either name from a shared stem would miss one of them, so both must be
        /// read through their own properties or spelled out in full.
        /// </summary>
        public static string STR_IMPRESS_CONFIGRED {
            get {
                return ResourceManager.GetString("STR_IMPRESS_CONFIGRED", resourceCulture);
            }
        }
        
        public static string STR_IMPRESS_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_IMPRESS_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_IMPRESS_DESCRIPTION_START {
            get {
                return ResourceManager.GetString("STR_IMPRESS_DESCRIPTION_START", resourceCulture);
            }
        }
        
        public static string STR_IMPRESS_ESA_COMPLETE_NG {
            get {
                return ResourceManager.GetString("STR_IMPRESS_ESA_COMPLETE_NG", resourceCulture);
            }
        }
        
        public static string STR_IMPRESS_ESA_COMPLETE_OK {
            get {
                return ResourceManager.GetString("STR_IMPRESS_ESA_COMPLETE_OK", resourceCulture);
            }
        }
        
        public static string STR_IMPRESS_MEASUREMENT_COMPLETE {
            get {
                return ResourceManager.GetString("STR_IMPRESS_MEASUREMENT_COMPLETE", resourceCulture);
            }
        }
        
        public static string STR_IMPRESS_MEASUREMENT_ERROR {
            get {
                return ResourceManager.GetString("STR_IMPRESS_MEASUREMENT_ERROR", resourceCulture);
            }
        }
        
        public static string STR_IMPRESS_NOTE {
            get {
                return ResourceManager.GetString("STR_IMPRESS_NOTE", resourceCulture);
            }
        }
        
        public static string STR_IMPRESS_START {
            get {
                return ResourceManager.GetString("STR_IMPRESS_START", resourceCulture);
            }
        }
        
        /// <summary>
        /// The seven STR_KEY_ASSIGNMENT_ACTION_ keys (DEFAULT, KEY, MACRO, MEDIA, MOUSE, NONE,
        /// SHORTCUT) map one to one onto properties. There is no lookup by kind, so any list of
        /// action kinds held elsewhere must be paired with these names by hand.
        /// </summary>
        public static string STR_KEY_ASSIGNMENT_ACTION_DEFAULT {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_ACTION_DEFAULT", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_ACTION_KEY {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_ACTION_KEY", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_ACTION_MACRO {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_ACTION_MACRO", resourceCulture);
            }
        }

        public static string STR_KEY_ASSIGNMENT_ACTION_MEDIA {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_ACTION_MEDIA", resourceCulture);
            }
        }

        public static string STR_KEY_ASSIGNMENT_ACTION_MOUSE {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_ACTION_MOUSE", resourceCulture);
            }
        }

        public static string STR_KEY_ASSIGNMENT_ACTION_NONE {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_ACTION_NONE", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_ACTION_SHORTCUT {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_ACTION_SHORTCUT", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_LAYER_FN {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_LAYER_FN", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_LAYER_MAIN {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_LAYER_MAIN", resourceCulture);
            }
        }

        /// <summary>
        /// STR_KEY_ASSIGNMENT_LIST_ALL and its _ALPHANUMERIC, _FN, _SHORTCUT, _SPECIAL and _SYMBOL
        /// forms are six independent lookups. A culture missing one of them falls back for that key
        /// alone, so the six can come back in mixed languages.
        /// </summary>
        public static string STR_KEY_ASSIGNMENT_LIST_ALL {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_LIST_ALL", resourceCulture);
            }
        }

        public static string STR_KEY_ASSIGNMENT_LIST_ALL_ALPHANUMERIC {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_LIST_ALL_ALPHANUMERIC", resourceCulture);
            }
        }

        public static string STR_KEY_ASSIGNMENT_LIST_ALL_FN {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_LIST_ALL_FN", resourceCulture);
            }
        }

        public static string STR_KEY_ASSIGNMENT_LIST_ALL_SHORTCUT {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_LIST_ALL_SHORTCUT", resourceCulture);
            }
        }

        public static string STR_KEY_ASSIGNMENT_LIST_ALL_SPECIAL {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_LIST_ALL_SPECIAL", resourceCulture);
            }
        }

        public static string STR_KEY_ASSIGNMENT_LIST_ALL_SYMBOL {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_LIST_ALL_SYMBOL", resourceCulture);
            }
        }

        public static string STR_KEY_ASSIGNMENT_LIST_KEY {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_LIST_KEY", resourceCulture);
            }
        }
        
        /// <summary>
        /// The media keys MUTE, NEXT, PLAYPAUSE, PREV, STOP, VOL_DOWN and VOL_UP return text only
        /// and trigger nothing.
        /// </summary>
        public static string STR_KEY_ASSIGNMENT_MEDIA_MUTE {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_MEDIA_MUTE", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_MEDIA_NEXT {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_MEDIA_NEXT", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_MEDIA_PLAYPAUSE {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_MEDIA_PLAYPAUSE", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_MEDIA_PREV {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_MEDIA_PREV", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_MEDIA_STOP {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_MEDIA_STOP", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_MEDIA_VOL_DOWN {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_MEDIA_VOL_DOWN", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_MEDIA_VOL_UP {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_MEDIA_VOL_UP", resourceCulture);
            }
        }
        
        public static string STR_KEY_ASSIGNMENT_SETTINGS {
            get {
                return ResourceManager.GetString("STR_KEY_ASSIGNMENT_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_KEY_BUTTON_ASSIGNMENT_KEY {
            get {
                return ResourceManager.GetString("STR_KEY_BUTTON_ASSIGNMENT_KEY", resourceCulture);
            }
        }
        
        public static string STR_KEYBOARD_PERFORMANCE_SETTINGS {
            get {
                return ResourceManager.GetString("STR_KEYBOARD_PERFORMANCE_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_LANGUAGE_CHINESE, _ENGLISH and _JAPANESE are ordinary entries read in the current
        /// culture, so the name shown for each language is itself localized. Reading them does not
        /// change Culture; only the setter above does that.
        /// </summary>
        public static string STR_LANGUAGE_CHINESE {
            get {
                return ResourceManager.GetString("STR_LANGUAGE_CHINESE", resourceCulture);
            }
        }
        
        public static string STR_LANGUAGE_ENGLISH {
            get {
                return ResourceManager.GetString("STR_LANGUAGE_ENGLISH", resourceCulture);
            }
        }
        
        public static string STR_LANGUAGE_JAPANESE {
            get {
                return ResourceManager.GetString("STR_LANGUAGE_JAPANESE", resourceCulture);
            }
        }
        
        public static string STR_LEFT {
            get {
                return ResourceManager.GetString("STR_LEFT", resourceCulture);
            }
        }
        
        public static string STR_LICENSE {
            get {
                return ResourceManager.GetString("STR_LICENSE", resourceCulture);
            }
        }
        
        public static string STR_LICENSE_BUTTON {
            get {
                return ResourceManager.GetString("STR_LICENSE_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_LICENSE_SUPPLEMENT {
            get {
                return ResourceManager.GetString("STR_LICENSE_SUPPLEMENT", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_LOD and its _07, _1 and _2 forms are four entries. The digits are part of the names
        /// only, and no getter parses them as numbers.
        /// </summary>
        public static string STR_LOD {
            get {
                return ResourceManager.GetString("STR_LOD", resourceCulture);
            }
        }
        
        public static string STR_LOD_07 {
            get {
                return ResourceManager.GetString("STR_LOD_07", resourceCulture);
            }
        }
        
        public static string STR_LOD_1 {
            get {
                return ResourceManager.GetString("STR_LOD_1", resourceCulture);
            }
        }
        
        public static string STR_LOD_2 {
            get {
                return ResourceManager.GetString("STR_LOD_2", resourceCulture);
            }
        }
        
        /// <summary>
        /// The STR_M_ keys make up a large share of the table. They go through the same manager and
        /// culture as every other key, so a Culture change applies to each of them on its next
        /// read.
        /// </summary>
        public static string STR_M_0 {
            get {
                return ResourceManager.GetString("STR_M_0", resourceCulture);
            }
        }
        
        public static string STR_M_1 {
            get {
                return ResourceManager.GetString("STR_M_1", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_M_1_2, STR_M_1_4 and STR_M_1_8 differ from STR_M_1 only by suffix. The underscores
        /// and digits are plain name characters, and no getter works out a value from them.
        /// </summary>
        public static string STR_M_1_2 {
            get {
                return ResourceManager.GetString("STR_M_1_2", resourceCulture);
            }
        }
        
        public static string STR_M_1_4 {
            get {
                return ResourceManager.GetString("STR_M_1_4", resourceCulture);
            }
        }
        
        public static string STR_M_1_8 {
            get {
                return ResourceManager.GetString("STR_M_1_8", resourceCulture);
            }
        }
        
        public static string STR_M_16_9 {
            get {
                return ResourceManager.GetString("STR_M_16_9", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_M_1920_1080 and STR_M_2368_1332 carry number pairs only in their key names. Nothing
        /// here splits a name into its numbers or picks a key from a pair of values.
        /// </summary>
        public static string STR_M_1920_1080 {
            get {
                return ResourceManager.GetString("STR_M_1920_1080", resourceCulture);
            }
        }
        
        public static string STR_M_2 {
            get {
                return ResourceManager.GetString("STR_M_2", resourceCulture);
            }
        }
        
        public static string STR_M_2_0 {
            get {
                return ResourceManager.GetString("STR_M_2_0", resourceCulture);
            }
        }
        
        public static string STR_M_2_1 {
            get {
                return ResourceManager.GetString("STR_M_2_1", resourceCulture);
            }
        }
        
        public static string STR_M_2_2 {
            get {
                return ResourceManager.GetString("STR_M_2_2", resourceCulture);
            }
        }
        
        public static string STR_M_2_4 {
            get {
                return ResourceManager.GetString("STR_M_2_4", resourceCulture);
            }
        }
        
        public static string STR_M_2_6 {
            get {
                return ResourceManager.GetString("STR_M_2_6", resourceCulture);
            }
        }
        
        public static string STR_M_2368_1332 {
            get {
                return ResourceManager.GetString("STR_M_2368_1332", resourceCulture);
            }
        }
        
        public static string STR_M_24_5_INCH_MODE {
            get {
                return ResourceManager.GetString("STR_M_24_5_INCH_MODE", resourceCulture);
            }
        }
        
        public static string STR_M_24_5_INCH_RESOLUTION {
            get {
                return ResourceManager.GetString("STR_M_24_5_INCH_RESOLUTION", resourceCulture);
            }
        }
        
        public static string STR_M_3 {
            get {
                return ResourceManager.GetString("STR_M_3", resourceCulture);
            }
        }
        
        public static string STR_M_4_3 {
            get {
                return ResourceManager.GetString("STR_M_4_3", resourceCulture);
            }
        }
        
        public static string STR_M_ADAPTIVE_SYNC_VRR {
            get {
                return ResourceManager.GetString("STR_M_ADAPTIVE_SYNC_VRR", resourceCulture);
            }
        }
        
        public static string STR_M_ANTI_VRR_FLICKER {
            get {
                return ResourceManager.GetString("STR_M_ANTI_VRR_FLICKER", resourceCulture);
            }
        }
        
        public static string STR_M_AUDIO {
            get {
                return ResourceManager.GetString("STR_M_AUDIO", resourceCulture);
            }
        }
        
        public static string STR_M_AUTO_INPUT_SWITCH {
            get {
                return ResourceManager.GetString("STR_M_AUTO_INPUT_SWITCH", resourceCulture);
            }
        }
        
        public static string STR_M_AUTO_PICTURE_MODE {
            get {
                return ResourceManager.GetString("STR_M_AUTO_PICTURE_MODE", resourceCulture);
            }
        }
        
        public static string STR_M_AUTO_PICTURE_MODE_CONFIRM {
            get {
                return ResourceManager.GetString("STR_M_AUTO_PICTURE_MODE_CONFIRM", resourceCulture);
            }
        }
        
        public static string STR_M_AUTO_RESIZE {
            get {
                return ResourceManager.GetString("STR_M_AUTO_RESIZE", resourceCulture);
            }
        }
        
        public static string STR_M_AUTO_SELECT {
            get {
                return ResourceManager.GetString("STR_M_AUTO_SELECT", resourceCulture);
            }
        }
        
        public static string STR_M_BACK_LED_COLOR {
            get {
                return ResourceManager.GetString("STR_M_BACK_LED_COLOR", resourceCulture);
            }
        }
        
        public static string STR_M_BLACK_EQUALIZER {
            get {
                return ResourceManager.GetString("STR_M_BLACK_EQUALIZER", resourceCulture);
            }
        }
        
        public static string STR_M_BLACK_GAMMA {
            get {
                return ResourceManager.GetString("STR_M_BLACK_GAMMA", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_M_Black_Off and the color keys below, such as STR_M_Blue, STR_M_Blue_cyan and
        /// STR_M_Cool, use mixed case. Matching is case-sensitive, so a name built in code must
        /// copy that casing: STR_M_Blue_cyan matches, STR_M_BLUE_CYAN does not.
        /// </summary>
        public static string STR_M_Black_Off {
            get {
                return ResourceManager.GetString("STR_M_Black_Off", resourceCulture);
            }
        }
        
        public static string STR_M_BLACK_SID_M_ASPECT_RATIO {
            get {
                return ResourceManager.GetString("STR_M_BLACK_SID_M_ASPECT_RATIO", resourceCulture);
            }
        }
        
        public static string STR_M_Blue {
            get {
                return ResourceManager.GetString("STR_M_Blue", resourceCulture);
            }
        }
        
        public static string STR_M_Blue_cyan {
            get {
                return ResourceManager.GetString("STR_M_Blue_cyan", resourceCulture);
            }
        }
        
        public static string STR_M_Blue_magenta {
            get {
                return ResourceManager.GetString("STR_M_Blue_magenta", resourceCulture);
            }
        }
        
        public static string STR_M_BOTTOM {
            get {
                return ResourceManager.GetString("STR_M_BOTTOM", resourceCulture);
            }
        }
        
        public static string STR_M_BRIGHTNESS {
            get {
                return ResourceManager.GetString("STR_M_BRIGHTNESS", resourceCulture);
            }
        }
        
        public static string STR_M_BRIGHTNESS_STABILIZER {
            get {
                return ResourceManager.GetString("STR_M_BRIGHTNESS_STABILIZER", resourceCulture);
            }
        }
        
        public static string STR_M_CENTER {
            get {
                return ResourceManager.GetString("STR_M_CENTER", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_M_CHANGE_ERROR and STR_M_CHANGE_ERROR2 are two complete entries. The trailing 2
        /// selects a different text, not a second part to append to the first.
        /// </summary>
        public static string STR_M_CHANGE_ERROR {
            get {
                return ResourceManager.GetString("STR_M_CHANGE_ERROR", resourceCulture);
            }
        }
        
        public static string STR_M_CHANGE_ERROR2 {
            get {
                return ResourceManager.GetString("STR_M_CHANGE_ERROR2", resourceCulture);
            }
        }
        
        public static string STR_M_CHINESE_SIMPLIFIED {
            get {
                return ResourceManager.GetString("STR_M_CHINESE_SIMPLIFIED", resourceCulture);
            }
        }
        
        public static string STR_M_CHINESE_TRADITIONAL {
            get {
                return ResourceManager.GetString("STR_M_CHINESE_TRADITIONAL", resourceCulture);
            }
        }
        
        public static string STR_M_CIMEMA {
            get {
                return ResourceManager.GetString("STR_M_CIMEMA", resourceCulture);
            }
        }
        
        public static string STR_M_CIMEMA_INFO {
            get {
                return ResourceManager.GetString("STR_M_CIMEMA_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_COLOR_TEMPERATURE {
            get {
                return ResourceManager.GetString("STR_M_COLOR_TEMPERATURE", resourceCulture);
            }
        }
        
        public static string STR_M_CONTRAST {
            get {
                return ResourceManager.GetString("STR_M_CONTRAST", resourceCulture);
            }
        }
        
        public static string STR_M_Cool {
            get {
                return ResourceManager.GetString("STR_M_Cool", resourceCulture);
            }
        }
        
        public static string STR_M_CROSSHAIR {
            get {
                return ResourceManager.GetString("STR_M_CROSSHAIR", resourceCulture);
            }
        }
        
        public static string STR_M_Custom {
            get {
                return ResourceManager.GetString("STR_M_Custom", resourceCulture);
            }
        }
        
        public static string STR_M_CUSTOM12_INFO {
            get {
                return ResourceManager.GetString("STR_M_CUSTOM12_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_Cyan {
            get {
                return ResourceManager.GetString("STR_M_Cyan", resourceCulture);
            }
        }
        
        public static string STR_M_DDC_CI_CONFIRM_2 {
            get {
                return ResourceManager.GetString("STR_M_DDC_CI_CONFIRM_2", resourceCulture);
            }
        }
        
        public static string STR_M_DISPLAY_HDR {
            get {
                return ResourceManager.GetString("STR_M_DISPLAY_HDR", resourceCulture);
            }
        }
        
        public static string STR_M_DISPLAY_HDR_INFO {
            get {
                return ResourceManager.GetString("STR_M_DISPLAY_HDR_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_DP {
            get {
                return ResourceManager.GetString("STR_M_DP", resourceCulture);
            }
        }
        
        public static string STR_M_DP_VERSION_NUMBER {
            get {
                return ResourceManager.GetString("STR_M_DP_VERSION_NUMBER", resourceCulture);
            }
        }
        
        public static string STR_M_DYNAMIC_CONTRAST {
            get {
                return ResourceManager.GetString("STR_M_DYNAMIC_CONTRAST", resourceCulture);
            }
        }
        
        public static string STR_M_ECO_CONFIRM {
            get {
                return ResourceManager.GetString("STR_M_ECO_CONFIRM", resourceCulture);
            }
        }
        
        public static string STR_M_EFFECT {
            get {
                return ResourceManager.GetString("STR_M_EFFECT", resourceCulture);
            }
        }
        
        public static string STR_M_ENGLISH {
            get {
                return ResourceManager.GetString("STR_M_ENGLISH", resourceCulture);
            }
        }
        
        public static string STR_M_EXTREME {
            get {
                return ResourceManager.GetString("STR_M_EXTREME", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_M_FACTORY_RESET, STR_M_FACTORY_RESET_NEW, STR_M_FACTORY_RESET2 and
        /// STR_M_FACTRY_RESET2 differ by a suffix or a letter. Each literal matches only its own
        /// entry, so reading the wrong property yields different text or null, never a near match.
        /// </summary>
        public static string STR_M_FACTORY_RESET {
            get {
                return ResourceManager.GetString("STR_M_FACTORY_RESET", resourceCulture);
            }
        }
        
        public static string STR_M_FACTORY_RESET_NEW {
            get {
                return ResourceManager.GetString("STR_M_FACTORY_RESET_NEW", resourceCulture);
            }
        }
        
        public static string STR_M_FACTORY_RESET2 {
            get {
                return ResourceManager.GetString("STR_M_FACTORY_RESET2", resourceCulture);
            }
        }
        
        public static string STR_M_FACTRY_RESET2 {
            get {
                return ResourceManager.GetString("STR_M_FACTRY_RESET2", resourceCulture);
            }
        }
        
        public static string STR_M_FAST {
            get {
                return ResourceManager.GetString("STR_M_FAST", resourceCulture);
            }
        }
        
        public static string STR_M_FASTER {
            get {
                return ResourceManager.GetString("STR_M_FASTER", resourceCulture);
            }
        }
        
        public static string STR_M_FIRMWARE_UPDATE_NOTE_BEFORE {
            get {
                return ResourceManager.GetString("STR_M_FIRMWARE_UPDATE_NOTE_BEFORE", resourceCulture);
            }
        }
        
        public static string STR_M_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED {
            get {
                return ResourceManager.GetString("STR_M_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_M_FPS_GAMES, STR_M_FPS_PRO and STR_M_FPS_PRO_PLUS each have an _INFO partner.
        /// STR_M_FPS has no STR_M_FPS_INFO property, only STR_M_FPS_INFO_2. These pairings exist
        /// only in the names, so a missing _INFO entry returns null without affecting the main key.
        /// </summary>
        public static string STR_M_FPS {
            get {
                return ResourceManager.GetString("STR_M_FPS", resourceCulture);
            }
        }
        
        public static string STR_M_FPS_GAMES {
            get {
                return ResourceManager.GetString("STR_M_FPS_GAMES", resourceCulture);
            }
        }
        
        public static string STR_M_FPS_GAMES_INFO {
            get {
                return ResourceManager.GetString("STR_M_FPS_GAMES_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_FPS_INFO_2 {
            get {
                return ResourceManager.GetString("STR_M_FPS_INFO_2", resourceCulture);
            }
        }
        
        public static string STR_M_FPS_PRO {
            get {
                return ResourceManager.GetString("STR_M_FPS_PRO", resourceCulture);
            }
        }
        
        public static string STR_M_FPS_PRO_INFO {
            get {
                return ResourceManager.GetString("STR_M_FPS_PRO_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_FPS_PRO_PLUS {
            get {
                return ResourceManager.GetString("STR_M_FPS_PRO_PLUS", resourceCulture);
            }
        }
        
        public static string STR_M_FPS_PRO_PLUS_INFO {
            get {
                return ResourceManager.GetString("STR_M_FPS_PRO_PLUS_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_FRAME_RATE_COUNTER {
            get {
                return ResourceManager.GetString("STR_M_FRAME_RATE_COUNTER", resourceCulture);
            }
        }
        
        public static string STR_M_FRAME_RATE_COUNTER2 {
            get {
                return ResourceManager.GetString("STR_M_FRAME_RATE_COUNTER2", resourceCulture);
            }
        }
        
        public static string STR_M_FRENCH {
            get {
                return ResourceManager.GetString("STR_M_FRENCH", resourceCulture);
            }
        }
        
        public static string STR_M_FW_UPDATE_NOTE {
            get {
                return ResourceManager.GetString("STR_M_FW_UPDATE_NOTE", resourceCulture);
            }
        }
        
        public static string STR_M_GAME {
            get {
                return ResourceManager.GetString("STR_M_GAME", resourceCulture);
            }
        }
        
        public static string STR_M_GAME_INFO {
            get {
                return ResourceManager.GetString("STR_M_GAME_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_GAME_NO_NUMBER {
            get {
                return ResourceManager.GetString("STR_M_GAME_NO_NUMBER", resourceCulture);
            }
        }
        
        public static string STR_M_GAMING_ASSIST {
            get {
                return ResourceManager.GetString("STR_M_GAMING_ASSIST", resourceCulture);
            }
        }
        
        public static string STR_M_GAMING_ASSIST_RESET {
            get {
                return ResourceManager.GetString("STR_M_GAMING_ASSIST_RESET", resourceCulture);
            }
        }
        
        public static string STR_M_GAMING_ASSIST_RESET_MSG {
            get {
                return ResourceManager.GetString("STR_M_GAMING_ASSIST_RESET_MSG", resourceCulture);
            }
        }
        
        public static string STR_M_GERMAN {
            get {
                return ResourceManager.GetString("STR_M_GERMAN", resourceCulture);
            }
        }
        
        public static string STR_M_Green {
            get {
                return ResourceManager.GetString("STR_M_Green", resourceCulture);
            }
        }
        
        public static string STR_M_Green_cyan {
            get {
                return ResourceManager.GetString("STR_M_Green_cyan", resourceCulture);
            }
        }
        
        public static string STR_M_Green_yellow {
            get {
                return ResourceManager.GetString("STR_M_Green_yellow", resourceCulture);
            }
        }
        
        public static string STR_M_HDMI {
            get {
                return ResourceManager.GetString("STR_M_HDMI", resourceCulture);
            }
        }
        
        public static string STR_M_HDMI_CEC {
            get {
                return ResourceManager.GetString("STR_M_HDMI_CEC", resourceCulture);
            }
        }
        
        public static string STR_M_HDR_COLON {
            get {
                return ResourceManager.GetString("STR_M_HDR_COLON", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each STR_M_HELP_ key sits beside a setting key by name, as STR_M_HELP_OVERCLOCK does
        /// beside STR_M_OVERCLOCK. Numbered forms such as STR_M_HELP_FRAME_RATE_COUNTER2 are
        /// separate entries, not continuations of the unnumbered text.
        /// </summary>
        public static string STR_M_HELP_24_5_INCH_MODE {
            get {
                return ResourceManager.GetString("STR_M_HELP_24_5_INCH_MODE", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_24_5_INCH_RESOLUTION {
            get {
                return ResourceManager.GetString("STR_M_HELP_24_5_INCH_RESOLUTION", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_ADAPTIVE_SYNC_VRR {
            get {
                return ResourceManager.GetString("STR_M_HELP_ADAPTIVE_SYNC_VRR", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_ANTI_VRR_FLICKER {
            get {
                return ResourceManager.GetString("STR_M_HELP_ANTI_VRR_FLICKER", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_BLACK_EQUALIZER {
            get {
                return ResourceManager.GetString("STR_M_HELP_BLACK_EQUALIZER", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_BRIGHTNESS_STABILIZER {
            get {
                return ResourceManager.GetString("STR_M_HELP_BRIGHTNESS_STABILIZER", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_FRAME_RATE_COUNTER {
            get {
                return ResourceManager.GetString("STR_M_HELP_FRAME_RATE_COUNTER", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_FRAME_RATE_COUNTER2 {
            get {
                return ResourceManager.GetString("STR_M_HELP_FRAME_RATE_COUNTER2", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_GAMING_ASSIST_RESET {
            get {
                return ResourceManager.GetString("STR_M_HELP_GAMING_ASSIST_RESET", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_LOW_LATENCY {
            get {
                return ResourceManager.GetString("STR_M_HELP_LOW_LATENCY", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_MOTION_BLUR_REDUCTION {
            get {
                return ResourceManager.GetString("STR_M_HELP_MOTION_BLUR_REDUCTION", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_OVERCLOCK {
            get {
                return ResourceManager.GetString("STR_M_HELP_OVERCLOCK", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_PANEL_REFRESH {
            get {
                return ResourceManager.GetString("STR_M_HELP_PANEL_REFRESH", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_PICTURE_ADJUSTMENT {
            get {
                return ResourceManager.GetString("STR_M_HELP_PICTURE_ADJUSTMENT", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_PICTURE_ADJUSTMENT_RESET {
            get {
                return ResourceManager.GetString("STR_M_HELP_PICTURE_ADJUSTMENT_RESET", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_PICTURE_ADJUSTMENT2 {
            get {
                return ResourceManager.GetString("STR_M_HELP_PICTURE_ADJUSTMENT2", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_PIXEL_REFRESH {
            get {
                return ResourceManager.GetString("STR_M_HELP_PIXEL_REFRESH", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_PIXEL_SHIFT {
            get {
                return ResourceManager.GetString("STR_M_HELP_PIXEL_SHIFT", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_RESPONSE_TIME {
            get {
                return ResourceManager.GetString("STR_M_HELP_RESPONSE_TIME", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_SCREEN_SAVER {
            get {
                return ResourceManager.GetString("STR_M_HELP_SCREEN_SAVER", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_SETTINGS_EXPORT_IMPORT {
            get {
                return ResourceManager.GetString("STR_M_HELP_SETTINGS_EXPORT_IMPORT", resourceCulture);
            }
        }
        
        public static string STR_M_HELP_SETTINGS_EXPORT_IMPORT2 {
            get {
                return ResourceManager.GetString("STR_M_HELP_SETTINGS_EXPORT_IMPORT2", resourceCulture);
            }
        }
        
        /// <summary>
        /// As far as this class goes, STR_M_HIGH, STR_M_MID and STR_M_LOW are three unrelated
        /// entries; no ordering or level value is attached to them.
        /// </summary>
        public static string STR_M_HIGH {
            get {
                return ResourceManager.GetString("STR_M_HIGH", resourceCulture);
            }
        }
        
        public static string STR_M_IMPORT_MODEL_CHECK_ERROR {
            get {
                return ResourceManager.GetString("STR_M_IMPORT_MODEL_CHECK_ERROR", resourceCulture);
            }
        }
        
        public static string STR_M_INPUT_SOURCES {
            get {
                return ResourceManager.GetString("STR_M_INPUT_SOURCES", resourceCulture);
            }
        }
        
        public static string STR_M_INPUT_SOURCES2 {
            get {
                return ResourceManager.GetString("STR_M_INPUT_SOURCES2", resourceCulture);
            }
        }
        
        public static string STR_M_INZONE_MONITERS {
            get {
                return ResourceManager.GetString("STR_M_INZONE_MONITERS", resourceCulture);
            }
        }
        
        public static string STR_M_ITALIAN {
            get {
                return ResourceManager.GetString("STR_M_ITALIAN", resourceCulture);
            }
        }
        
        public static string STR_M_JAPANESE {
            get {
                return ResourceManager.GetString("STR_M_JAPANESE", resourceCulture);
            }
        }
        
        public static string STR_M_KOREAN {
            get {
                return ResourceManager.GetString("STR_M_KOREAN", resourceCulture);
            }
        }
        
        public static string STR_M_KVM_SWITCH {
            get {
                return ResourceManager.GetString("STR_M_KVM_SWITCH", resourceCulture);
            }
        }
        
        public static string STR_M_LANGUAGE {
            get {
                return ResourceManager.GetString("STR_M_LANGUAGE", resourceCulture);
            }
        }
        
        public static string STR_M_LATENCY {
            get {
                return ResourceManager.GetString("STR_M_LATENCY", resourceCulture);
            }
        }
        
        public static string STR_M_LOCAL_DIMMING {
            get {
                return ResourceManager.GetString("STR_M_LOCAL_DIMMING", resourceCulture);
            }
        }
        
        public static string STR_M_LOW {
            get {
                return ResourceManager.GetString("STR_M_LOW", resourceCulture);
            }
        }
        
        public static string STR_M_LOW_LATENCY {
            get {
                return ResourceManager.GetString("STR_M_LOW_LATENCY", resourceCulture);
            }
        }
        
        public static string STR_M_Magenta {
            get {
                return ResourceManager.GetString("STR_M_Magenta", resourceCulture);
            }
        }
        
        /// <summary>
        /// The 480 is part of the key and of nothing else. The getter passes the whole literal and
        /// returns the stored text, whether or not that text mentions the number.
        /// </summary>
        public static string STR_M_MAX_FRAME_RATE_480 {
            get {
                return ResourceManager.GetString("STR_M_MAX_FRAME_RATE_480", resourceCulture);
            }
        }
        
        public static string STR_M_MID {
            get {
                return ResourceManager.GetString("STR_M_MID", resourceCulture);
            }
        }
        
        public static string STR_M_MOBA_RTS {
            get {
                return ResourceManager.GetString("STR_M_MOBA_RTS", resourceCulture);
            }
        }
        
        public static string STR_M_MOBA_RTS_INFO {
            get {
                return ResourceManager.GetString("STR_M_MOBA_RTS_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_MOTION_BLUR_REDUCTION {
            get {
                return ResourceManager.GetString("STR_M_MOTION_BLUR_REDUCTION", resourceCulture);
            }
        }
        
        public static string STR_M_MUTE {
            get {
                return ResourceManager.GetString("STR_M_MUTE", resourceCulture);
            }
        }
        
        public static string STR_M_NARRATION_CROSSHAIR {
            get {
                return ResourceManager.GetString("STR_M_NARRATION_CROSSHAIR", resourceCulture);
            }
        }
        
        public static string STR_M_NARRATION_CROSSHAIR_OFF {
            get {
                return ResourceManager.GetString("STR_M_NARRATION_CROSSHAIR_OFF", resourceCulture);
            }
        }
        
        public static string STR_M_NEDERLANDS {
            get {
                return ResourceManager.GetString("STR_M_NEDERLANDS", resourceCulture);
            }
        }
        
        public static string STR_M_Neutral {
            get {
                return ResourceManager.GetString("STR_M_Neutral", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_M_OFF is a separate entry from STR_SWITCH_OFF, STR_DRC_OFF, STR_ILLUMINATION_OFF and
        /// the other OFF keys. Each is translated on its own, so they may hold the same text in one
        /// culture and different text in another.
        /// </summary>
        public static string STR_M_OFF {
            get {
                return ResourceManager.GetString("STR_M_OFF", resourceCulture);
            }
        }
        
        public static string STR_M_Orange {
            get {
                return ResourceManager.GetString("STR_M_Orange", resourceCulture);
            }
        }
        
        public static string STR_M_ORIGINAL {
            get {
                return ResourceManager.GetString("STR_M_ORIGINAL", resourceCulture);
            }
        }
        
        public static string STR_M_OSD_MENU {
            get {
                return ResourceManager.GetString("STR_M_OSD_MENU", resourceCulture);
            }
        }
        
        public static string STR_M_OTHERS {
            get {
                return ResourceManager.GetString("STR_M_OTHERS", resourceCulture);
            }
        }
        
        public static string STR_M_OVERCLOCK {
            get {
                return ResourceManager.GetString("STR_M_OVERCLOCK", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_M_OVERCLOCK_540 and STR_M_OVERCLOCK_720 sit beside the base STR_M_OVERCLOCK. As with
        /// every numeric suffix here, any other number would need its own entry and property.
        /// </summary>
        public static string STR_M_OVERCLOCK_540 {
            get {
                return ResourceManager.GetString("STR_M_OVERCLOCK_540", resourceCulture);
            }
        }
        
        public static string STR_M_OVERCLOCK_720 {
            get {
                return ResourceManager.GetString("STR_M_OVERCLOCK_720", resourceCulture);
            }
        }
        
        public static string STR_M_PANEL_REFRESH {
            get {
                return ResourceManager.GetString("STR_M_PANEL_REFRESH", resourceCulture);
            }
        }
        
        public static string STR_M_PANEL_REFRESH_BUTTON {
            get {
                return ResourceManager.GetString("STR_M_PANEL_REFRESH_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_M_PANEL_REFRESH2_MSG {
            get {
                return ResourceManager.GetString("STR_M_PANEL_REFRESH2_MSG", resourceCulture);
            }
        }
        
        public static string STR_M_PANEL_SETTINGS {
            get {
                return ResourceManager.GetString("STR_M_PANEL_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_M_PERSONALIZE {
            get {
                return ResourceManager.GetString("STR_M_PERSONALIZE", resourceCulture);
            }
        }
        
        public static string STR_M_PICTURE_ADJUSTMENT {
            get {
                return ResourceManager.GetString("STR_M_PICTURE_ADJUSTMENT", resourceCulture);
            }
        }
        
        public static string STR_M_PICTURE_ADJUSTMENT_NG2 {
            get {
                return ResourceManager.GetString("STR_M_PICTURE_ADJUSTMENT_NG2", resourceCulture);
            }
        }
        
        public static string STR_M_PICTURE_ADJUSTMENT_NG3 {
            get {
                return ResourceManager.GetString("STR_M_PICTURE_ADJUSTMENT_NG3", resourceCulture);
            }
        }
        
        public static string STR_M_PICTURE_ADJUSTMENT_RESET {
            get {
                return ResourceManager.GetString("STR_M_PICTURE_ADJUSTMENT_RESET", resourceCulture);
            }
        }
        
        public static string STR_M_PICTURE_ADJUSTMENT_RESET2_MSG {
            get {
                return ResourceManager.GetString("STR_M_PICTURE_ADJUSTMENT_RESET2_MSG", resourceCulture);
            }
        }
        
        public static string STR_M_PICTURE_MODE {
            get {
                return ResourceManager.GetString("STR_M_PICTURE_MODE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The language-name keys here include STR_M_PICTURE_SUOMI and STR_M_PICTURE_SVENSKA, whose
        /// form differs from STR_M_FRENCH or STR_M_GERMAN. Code that builds language keys from one
        /// pattern would miss these two.
        /// </summary>
        public static string STR_M_PICTURE_SUOMI {
            get {
                return ResourceManager.GetString("STR_M_PICTURE_SUOMI", resourceCulture);
            }
        }
        
        public static string STR_M_PICTURE_SVENSKA {
            get {
                return ResourceManager.GetString("STR_M_PICTURE_SVENSKA", resourceCulture);
            }
        }
        
        public static string STR_M_PIXEL_REFRESH {
            get {
                return ResourceManager.GetString("STR_M_PIXEL_REFRESH", resourceCulture);
            }
        }
        
        public static string STR_M_PIXEL_REFRESH_BUTTON {
            get {
                return ResourceManager.GetString("STR_M_PIXEL_REFRESH_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_M_PIXEL_REFRESH2_MSG {
            get {
                return ResourceManager.GetString("STR_M_PIXEL_REFRESH2_MSG", resourceCulture);
            }
        }
        
        public static string STR_M_PIXEL_SHIFT {
            get {
                return ResourceManager.GetString("STR_M_PIXEL_SHIFT", resourceCulture);
            }
        }
        
        public static string STR_M_POLISH {
            get {
                return ResourceManager.GetString("STR_M_POLISH", resourceCulture);
            }
        }
        
        public static string STR_M_PORTUGUES {
            get {
                return ResourceManager.GetString("STR_M_PORTUGUES", resourceCulture);
            }
        }
        
        public static string STR_M_POWER_LED_LIGHTING {
            get {
                return ResourceManager.GetString("STR_M_POWER_LED_LIGHTING", resourceCulture);
            }
        }
        
        public static string STR_M_POWER_SAVING {
            get {
                return ResourceManager.GetString("STR_M_POWER_SAVING", resourceCulture);
            }
        }
        
        /// <summary>
        /// The power-saving confirmations run from CONFIRM3 to CONFIRM6, and no CONFIRM1 or
        /// CONFIRM2 property exists here. A name built from a number outside 3 to 6 has no
        /// property, and passed to GetString it returns null unless the table holds it.
        /// </summary>
        public static string STR_M_POWER_SAVING_CONFIRM3 {
            get {
                return ResourceManager.GetString("STR_M_POWER_SAVING_CONFIRM3", resourceCulture);
            }
        }
        
        public static string STR_M_POWER_SAVING_CONFIRM4 {
            get {
                return ResourceManager.GetString("STR_M_POWER_SAVING_CONFIRM4", resourceCulture);
            }
        }
        
        public static string STR_M_POWER_SAVING_CONFIRM5 {
            get {
                return ResourceManager.GetString("STR_M_POWER_SAVING_CONFIRM5", resourceCulture);
            }
        }
        
        public static string STR_M_POWER_SAVING_CONFIRM6 {
            get {
                return ResourceManager.GetString("STR_M_POWER_SAVING_CONFIRM6", resourceCulture);
            }
        }
        
        public static string STR_M_PRESET_MODE_CUSTOM {
            get {
                return ResourceManager.GetString("STR_M_PRESET_MODE_CUSTOM", resourceCulture);
            }
        }
        
        public static string STR_M_PRESET_MODES {
            get {
                return ResourceManager.GetString("STR_M_PRESET_MODES", resourceCulture);
            }
        }
        
        public static string STR_M_PROFILE_EXPORT_COMPLETE {
            get {
                return ResourceManager.GetString("STR_M_PROFILE_EXPORT_COMPLETE", resourceCulture);
            }
        }
        
        public static string STR_M_PROFILE_IMPORT_COMPLETE {
            get {
                return ResourceManager.GetString("STR_M_PROFILE_IMPORT_COMPLETE", resourceCulture);
            }
        }
        
        public static string STR_M_Red {
            get {
                return ResourceManager.GetString("STR_M_Red", resourceCulture);
            }
        }
        
        public static string STR_M_Red_magenta {
            get {
                return ResourceManager.GetString("STR_M_Red_magenta", resourceCulture);
            }
        }
        
        public static string STR_M_RESPONSE_TIME {
            get {
                return ResourceManager.GetString("STR_M_RESPONSE_TIME", resourceCulture);
            }
        }
        
        public static string STR_M_RPG {
            get {
                return ResourceManager.GetString("STR_M_RPG", resourceCulture);
            }
        }
        
        public static string STR_M_RPG_INFO {
            get {
                return ResourceManager.GetString("STR_M_RPG_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_RUSSIAN {
            get {
                return ResourceManager.GetString("STR_M_RUSSIAN", resourceCulture);
            }
        }
        
        public static string STR_M_S_CURVE {
            get {
                return ResourceManager.GetString("STR_M_S_CURVE", resourceCulture);
            }
        }
        
        public static string STR_M_SATURATION {
            get {
                return ResourceManager.GetString("STR_M_SATURATION", resourceCulture);
            }
        }
        
        public static string STR_M_SATURATION_ADVANCED {
            get {
                return ResourceManager.GetString("STR_M_SATURATION_ADVANCED", resourceCulture);
            }
        }
        
        public static string STR_M_SATURATION_STANDARD {
            get {
                return ResourceManager.GetString("STR_M_SATURATION_STANDARD", resourceCulture);
            }
        }
        
        public static string STR_M_SCREEN_READER {
            get {
                return ResourceManager.GetString("STR_M_SCREEN_READER", resourceCulture);
            }
        }
        
        public static string STR_M_SCREEN_SAVER {
            get {
                return ResourceManager.GetString("STR_M_SCREEN_SAVER", resourceCulture);
            }
        }
        
        public static string STR_M_SDR_COLON {
            get {
                return ResourceManager.GetString("STR_M_SDR_COLON", resourceCulture);
            }
        }
        
        public static string STR_M_SETTINGS_EXPORT_IMPORT {
            get {
                return ResourceManager.GetString("STR_M_SETTINGS_EXPORT_IMPORT", resourceCulture);
            }
        }
        
        public static string STR_M_SETTINGS_EXPORT_IMPORT2 {
            get {
                return ResourceManager.GetString("STR_M_SETTINGS_EXPORT_IMPORT2", resourceCulture);
            }
        }
        
        public static string STR_M_SID_M_DDC_CI {
            get {
                return ResourceManager.GetString("STR_M_SID_M_DDC_CI", resourceCulture);
            }
        }
        
        public static string STR_M_SID_M_HUE {
            get {
                return ResourceManager.GetString("STR_M_SID_M_HUE", resourceCulture);
            }
        }
        
        public static string STR_M_SID_M_SHARPNESS {
            get {
                return ResourceManager.GetString("STR_M_SID_M_SHARPNESS", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_M_SLIDER_VALUE, _NO_UNIT and _SEC are returned unformatted. These getters take no
        /// arguments, so if the entries hold placeholders, the caller must fill in the slider
        /// value.
        /// </summary>
        public static string STR_M_SLIDER_VALUE {
            get {
                return ResourceManager.GetString("STR_M_SLIDER_VALUE", resourceCulture);
            }
        }
        
        public static string STR_M_SLIDER_VALUE_NO_UNIT {
            get {
                return ResourceManager.GetString("STR_M_SLIDER_VALUE_NO_UNIT", resourceCulture);
            }
        }
        
        public static string STR_M_SLIDER_VALUE_SEC {
            get {
                return ResourceManager.GetString("STR_M_SLIDER_VALUE_SEC", resourceCulture);
            }
        }
        
        public static string STR_M_SPANISH {
            get {
                return ResourceManager.GetString("STR_M_SPANISH", resourceCulture);
            }
        }
        
        public static string STR_M_SRGB {
            get {
                return ResourceManager.GetString("STR_M_SRGB", resourceCulture);
            }
        }
        
        public static string STR_M_SRGB_INFO {
            get {
                return ResourceManager.GetString("STR_M_SRGB_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_STANDARD {
            get {
                return ResourceManager.GetString("STR_M_STANDARD", resourceCulture);
            }
        }
        
        public static string STR_M_STANDARD_INFO {
            get {
                return ResourceManager.GetString("STR_M_STANDARD_INFO", resourceCulture);
            }
        }
        
        public static string STR_M_SYNC {
            get {
                return ResourceManager.GetString("STR_M_SYNC", resourceCulture);
            }
        }
        
        public static string STR_M_SYNC_OFF {
            get {
                return ResourceManager.GetString("STR_M_SYNC_OFF", resourceCulture);
            }
        }
        
        public static string STR_M_TEXT_MAGNIFICATION {
            get {
                return ResourceManager.GetString("STR_M_TEXT_MAGNIFICATION", resourceCulture);
            }
        }
        
        public static string STR_M_TIME_OUT {
            get {
                return ResourceManager.GetString("STR_M_TIME_OUT", resourceCulture);
            }
        }
        
        public static string STR_M_TIMER {
            get {
                return ResourceManager.GetString("STR_M_TIMER", resourceCulture);
            }
        }
        
        /// <summary>
        /// The timer keys run from STR_M_TIMER_10_00 to STR_M_TIMER_60_00 in steps of ten, plus
        /// STR_M_TIMER_OFF. A timer of 25 has no key, and the name for 40, STR_M_TIMER_40_00, can
        /// be built only by spelling it out.
        /// </summary>
        public static string STR_M_TIMER_10_00 {
            get {
                return ResourceManager.GetString("STR_M_TIMER_10_00", resourceCulture);
            }
        }
        
        public static string STR_M_TIMER_20_00 {
            get {
                return ResourceManager.GetString("STR_M_TIMER_20_00", resourceCulture);
            }
        }
        
        public static string STR_M_TIMER_30_00 {
            get {
                return ResourceManager.GetString("STR_M_TIMER_30_00", resourceCulture);
            }
        }
        
        public static string STR_M_TIMER_40_00 {
            get {
                return ResourceManager.GetString("STR_M_TIMER_40_00", resourceCulture);
            }
        }
        
        public static string STR_M_TIMER_50_00 {
            get {
                return ResourceManager.GetString("STR_M_TIMER_50_00", resourceCulture);
            }
        }
        
        public static string STR_M_TIMER_60_00 {
            get {
                return ResourceManager.GetString("STR_M_TIMER_60_00", resourceCulture);
            }
        }
        
        public static string STR_M_TIMER_OFF {
            get {
                return ResourceManager.GetString("STR_M_TIMER_OFF", resourceCulture);
            }
        }
        
        public static string STR_M_TRANSPARENCY {
            get {
                return ResourceManager.GetString("STR_M_TRANSPARENCY", resourceCulture);
            }
        }
        
        public static string STR_M_TURKISH {
            get {
                return ResourceManager.GetString("STR_M_TURKISH", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the three after it repeat the STR_M_UPDATE_MAIN_ and STR_M_UPDATE_SUB_ note
        /// keys with a model code inserted. Culture fallback never swaps one key for another, so
        /// choosing the model form over the general one is up to callers.
        /// </summary>
        public static string STR_M_UPDATE_F27M30_MAIN_NOTE1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_F27M30_MAIN_NOTE1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_F27M30_MAIN_NOTE2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_F27M30_MAIN_NOTE2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_F27M30_SUB_NOTE1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_F27M30_SUB_NOTE1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_F27M30_SUB_NOTE2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_F27M30_SUB_NOTE2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_MAIN_NOTE1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_MAIN_NOTE1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_MAIN_NOTE2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_MAIN_NOTE2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_NOTE {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_NOTE", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_SUB_NOTE1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_SUB_NOTE1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_SUB_NOTE2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_SUB_NOTE2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_SUB_NOTE3 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_SUB_NOTE3", resourceCulture);
            }
        }
        
        /// <summary>
        /// The update wizard keys name steps 1 to 5 and sub-steps such as STEP2_1 and STEP2_2, each
        /// with numbered DESCRIPTION_ entries. The numbering is not contiguous everywhere: STEP3_2
        /// has DESCRIPTION_1 and DESCRIPTION_3 but no DESCRIPTION_2 property, so a loop over
        /// description numbers would reach a missing name.
        /// </summary>
        public static string STR_M_UPDATE_WIZARD_START_BUTTON {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_START_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_START_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_START_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_START_STEP {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_START_STEP", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_START_STEP1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_START_STEP1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_START_STEP2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_START_STEP2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_START_STEP3 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_START_STEP3", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_START_STEP4 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_START_STEP4", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_START_STEP5 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_START_STEP5", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP1_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP1_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP1_1_BUTTON {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP1_1_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP1_1_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP1_1_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP2_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP2_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP2_1_DESCRIPTION_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP2_1_DESCRIPTION_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP2_1_DESCRIPTION_2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP2_1_DESCRIPTION_2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP2_1_DESCRIPTION_3 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP2_1_DESCRIPTION_3", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP2_2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP2_2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP2_2_DESCRIPTION_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP2_2_DESCRIPTION_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP2_2_DESCRIPTION_2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP2_2_DESCRIPTION_2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP3_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP3_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP3_1_DESCRIPTION_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP3_1_DESCRIPTION_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP3_2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP3_2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP3_2_DESCRIPTION_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP3_2_DESCRIPTION_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP3_2_DESCRIPTION_3 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP3_2_DESCRIPTION_3", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP4_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP4_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP4_1_DESCRIPTION_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP4_1_DESCRIPTION_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP4_2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP4_2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP4_2_DESCRIPTION_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP4_2_DESCRIPTION_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP4_2_DESCRIPTION_2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP4_2_DESCRIPTION_2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP5_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP5_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP5_1_DESCRIPTION_1 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP5_1_DESCRIPTION_1", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP5_1_DESCRIPTION_2 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP5_1_DESCRIPTION_2", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP5_1_DESCRIPTION_3 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP5_1_DESCRIPTION_3", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP5_1_DESCRIPTION_4 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP5_1_DESCRIPTION_4", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP5_1_DESCRIPTION_5 {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP5_1_DESCRIPTION_5", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_STEP5_BUTTON {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_STEP5_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_M_UPDATE_WIZARD_TITLE_START {
            get {
                return ResourceManager.GetString("STR_M_UPDATE_WIZARD_TITLE_START", resourceCulture);
            }
        }
        
        /// <summary>
        /// Of the four STR_M_USB_ keys, STR_M_USB_hub ends in lower case. That literal must keep
        /// its lower-case ending to match its entry.
        /// </summary>
        public static string STR_M_USB_C_DP_ALT_MODE {
            get {
                return ResourceManager.GetString("STR_M_USB_C_DP_ALT_MODE", resourceCulture);
            }
        }
        
        public static string STR_M_USB_CHARGE {
            get {
                return ResourceManager.GetString("STR_M_USB_CHARGE", resourceCulture);
            }
        }
        
        public static string STR_M_USB_ECO_MODE {
            get {
                return ResourceManager.GetString("STR_M_USB_ECO_MODE", resourceCulture);
            }
        }
        
        public static string STR_M_USB_hub {
            get {
                return ResourceManager.GetString("STR_M_USB_hub", resourceCulture);
            }
        }
        
        public static string STR_M_VERSION_INFORMATION_MAIN {
            get {
                return ResourceManager.GetString("STR_M_VERSION_INFORMATION_MAIN", resourceCulture);
            }
        }
        
        public static string STR_M_VERSION_INFORMATION_SUB {
            get {
                return ResourceManager.GetString("STR_M_VERSION_INFORMATION_SUB", resourceCulture);
            }
        }
        
        public static string STR_M_VOLUME_HEADPHONE {
            get {
                return ResourceManager.GetString("STR_M_VOLUME_HEADPHONE", resourceCulture);
            }
        }
        
        public static string STR_M_VOLUME_SPEAKER {
            get {
                return ResourceManager.GetString("STR_M_VOLUME_SPEAKER", resourceCulture);
            }
        }
        
        public static string STR_M_Warm {
            get {
                return ResourceManager.GetString("STR_M_Warm", resourceCulture);
            }
        }
        
        public static string STR_M_White {
            get {
                return ResourceManager.GetString("STR_M_White", resourceCulture);
            }
        }
        
        public static string STR_M_Yellow {
            get {
                return ResourceManager.GetString("STR_M_Yellow", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_MACRO_NONE, STR_MACRO_NUMBER and STR_MACRO_RECORD_NUMBER return raw text. No macro
        /// number is passed to these getters or inserted by them.
        /// </summary>
        public static string STR_MACRO_NONE {
            get {
                return ResourceManager.GetString("STR_MACRO_NONE", resourceCulture);
            }
        }
        
        public static string STR_MACRO_NUMBER {
            get {
                return ResourceManager.GetString("STR_MACRO_NUMBER", resourceCulture);
            }
        }
        
        public static string STR_MACRO_RECORD_NUMBER {
            get {
                return ResourceManager.GetString("STR_MACRO_RECORD_NUMBER", resourceCulture);
            }
        }
        
        public static string STR_MACRO_TITLE {
            get {
                return ResourceManager.GetString("STR_MACRO_TITLE", resourceCulture);
            }
        }
        
        public static string STR_MANAGING_PROFILES {
            get {
                return ResourceManager.GetString("STR_MANAGING_PROFILES", resourceCulture);
            }
        }
        
        public static string STR_MEASURING {
            get {
                return ResourceManager.GetString("STR_MEASURING", resourceCulture);
            }
        }
        
        public static string STR_MIC_TEST {
            get {
                return ResourceManager.GetString("STR_MIC_TEST", resourceCulture);
            }
        }
        
        public static string STR_MIC_TEST_FINISH {
            get {
                return ResourceManager.GetString("STR_MIC_TEST_FINISH", resourceCulture);
            }
        }
        
        public static string STR_MIC_TEST_START {
            get {
                return ResourceManager.GetString("STR_MIC_TEST_START", resourceCulture);
            }
        }
        
        public static string STR_MIC_VOLUME {
            get {
                return ResourceManager.GetString("STR_MIC_VOLUME", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_MIXROPHONE_SETTINGS and STR_MODE_AT_POEWR_OFF below are read with these exact
        /// literals. Lookups do not correct or approximate spelling, so only an identical entry
        /// name matches.
        /// </summary>
        public static string STR_MIXROPHONE_SETTINGS {
            get {
                return ResourceManager.GetString("STR_MIXROPHONE_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_MODE_AT_POEWR_OFF {
            get {
                return ResourceManager.GetString("STR_MODE_AT_POEWR_OFF", resourceCulture);
            }
        }
        
        public static string STR_MOTION_SYNC {
            get {
                return ResourceManager.GetString("STR_MOTION_SYNC", resourceCulture);
            }
        }
        
        /// <summary>
        /// The mouse button keys _4, _5, _L, _R and _SCLOLL are five separate entries. The caller
        /// has to turn a button index into one of these names.
        /// </summary>
        public static string STR_MOUSE_BUTTON_4 {
            get {
                return ResourceManager.GetString("STR_MOUSE_BUTTON_4", resourceCulture);
            }
        }
        
        public static string STR_MOUSE_BUTTON_5 {
            get {
                return ResourceManager.GetString("STR_MOUSE_BUTTON_5", resourceCulture);
            }
        }
        
        public static string STR_MOUSE_BUTTON_L {
            get {
                return ResourceManager.GetString("STR_MOUSE_BUTTON_L", resourceCulture);
            }
        }
        
        public static string STR_MOUSE_BUTTON_R {
            get {
                return ResourceManager.GetString("STR_MOUSE_BUTTON_R", resourceCulture);
            }
        }
        
        public static string STR_MOUSE_BUTTON_SCLOLL {
            get {
                return ResourceManager.GetString("STR_MOUSE_BUTTON_SCLOLL", resourceCulture);
            }
        }
        
        public static string STR_MOUSE_PERFORMANCE_SETTINGS {
            get {
                return ResourceManager.GetString("STR_MOUSE_PERFORMANCE_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        /// The STR_MSG_ keys are looked up the same way as the others.
        /// STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE and its _DIFF_MODEL form are two entries, and
        /// which one applies is not decided here.
        /// </summary>
        public static string STR_MSG_CHECK_REMOVE_CHANGES_AND_MOVE {
            get {
                return ResourceManager.GetString("STR_MSG_CHECK_REMOVE_CHANGES_AND_MOVE", resourceCulture);
            }
        }
        
        public static string STR_MSG_ERROR_MACRO_EXCEEDED {
            get {
                return ResourceManager.GetString("STR_MSG_ERROR_MACRO_EXCEEDED", resourceCulture);
            }
        }
        
        public static string STR_MSG_ERROR_MACRO_NOT_RELEASE {
            get {
                return ResourceManager.GetString("STR_MSG_ERROR_MACRO_NOT_RELEASE", resourceCulture);
            }
        }
        
        public static string STR_MSG_ERROR_MACRO_TIMEOUT {
            get {
                return ResourceManager.GetString("STR_MSG_ERROR_MACRO_TIMEOUT", resourceCulture);
            }
        }
        
        public static string STR_MSG_ERROR_MACRO_TIMEOUT_NO_INPUT {
            get {
                return ResourceManager.GetString("STR_MSG_ERROR_MACRO_TIMEOUT_NO_INPUT", resourceCulture);
            }
        }
        
        public static string STR_MSG_MOUSE_ASSIGNMENT_NO_L_BUTTON {
            get {
                return ResourceManager.GetString("STR_MSG_MOUSE_ASSIGNMENT_NO_L_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_MSG_SINGLE_PROFILE_EXPORT_COMPLETE {
            get {
                return ResourceManager.GetString("STR_MSG_SINGLE_PROFILE_EXPORT_COMPLETE", resourceCulture);
            }
        }
        
        public static string STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE {
            get {
                return ResourceManager.GetString("STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE", resourceCulture);
            }
        }
        
        public static string STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE_DIFF_MODEL {
            get {
                return ResourceManager.GetString("STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE_DIFF_MODEL", resourceCulture);
            }
        }
        
        public static string STR_MSG_UPDATE_ERROR_LOW_BATTERY {
            get {
                return ResourceManager.GetString("STR_MSG_UPDATE_ERROR_LOW_BATTERY", resourceCulture);
            }
        }
        
        /// <summary>
        /// The STR_NARRATION_ getters are not tied to any control, so one key can be read for many
        /// controls, and each read is a separate lookup.
        /// </summary>
        public static string STR_NARRATION_BACK {
            get {
                return ResourceManager.GetString("STR_NARRATION_BACK", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_CLOSE {
            get {
                return ResourceManager.GetString("STR_NARRATION_CLOSE", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_COLOR {
            get {
                return ResourceManager.GetString("STR_NARRATION_COLOR", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_DELETE {
            get {
                return ResourceManager.GetString("STR_NARRATION_DELETE", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_DELETE_APP_SYNC_SET {
            get {
                return ResourceManager.GetString("STR_NARRATION_DELETE_APP_SYNC_SET", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_EDIT {
            get {
                return ResourceManager.GetString("STR_NARRATION_EDIT", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_HELP {
            get {
                return ResourceManager.GetString("STR_NARRATION_HELP", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_INSERT {
            get {
                return ResourceManager.GetString("STR_NARRATION_INSERT", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_KEYBOARD {
            get {
                return ResourceManager.GetString("STR_NARRATION_KEYBOARD", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_MINUS {
            get {
                return ResourceManager.GetString("STR_NARRATION_MINUS", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_MOUSE {
            get {
                return ResourceManager.GetString("STR_NARRATION_MOUSE", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_PLUS {
            get {
                return ResourceManager.GetString("STR_NARRATION_PLUS", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_PRESS {
            get {
                return ResourceManager.GetString("STR_NARRATION_PRESS", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_RELEASE {
            get {
                return ResourceManager.GetString("STR_NARRATION_RELEASE", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_SERECT_APPLICATION {
            get {
                return ResourceManager.GetString("STR_NARRATION_SERECT_APPLICATION", resourceCulture);
            }
        }
        
        public static string STR_NARRATION_SETTINGS {
            get {
                return ResourceManager.GetString("STR_NARRATION_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_NOISE_CANCELING, _OFF and _SETTINGS are independent reads. They return only the text
        /// under each key and reflect no setting.
        /// </summary>
        public static string STR_NOISE_CANCELING {
            get {
                return ResourceManager.GetString("STR_NOISE_CANCELING", resourceCulture);
            }
        }
        
        public static string STR_NOISE_CANCELING_OFF {
            get {
                return ResourceManager.GetString("STR_NOISE_CANCELING_OFF", resourceCulture);
            }
        }
        
        public static string STR_NOISE_CANCELING_SETTINGS {
            get {
                return ResourceManager.GetString("STR_NOISE_CANCELING_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_NOTE_OVERWRITE_PRESETS {
            get {
                return ResourceManager.GetString("STR_NOTE_OVERWRITE_PRESETS", resourceCulture);
            }
        }
        
        public static string STR_NOTE_PRODUCT_REGISTRATION {
            get {
                return ResourceManager.GetString("STR_NOTE_PRODUCT_REGISTRATION", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_BUTTON_SETTINGS {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_BUTTON_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_CHARGING_CASE_LOW_BATTERY {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_CHARGING_CASE_LOW_BATTERY", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_ERROR_HEADSET_SOUND_DEVICE {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_ERROR_HEADSET_SOUND_DEVICE", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_SOUND_SETTINGS {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_SOUND_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_SURVEY {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_SURVEY", resourceCulture);
            }
        }
        
        /// <summary>
        /// The update notifications are split by target: _APP, _HEADSET, _KEYBOARD, _MONITOR,
        /// _MOUSE, _MOUSE_AND_DONGLE, _MOUSE_DONGLE and _MULTIPLE. Nothing here combines texts, so
        /// for several targets a caller chooses between one _MULTIPLE read and several single
        /// reads.
        /// </summary>
        public static string STR_NOTIFICATION_UPDATE_APP {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_UPDATE_APP", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_UPDATE_HEADSET {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_UPDATE_HEADSET", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_UPDATE_KEYBOARD {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_UPDATE_KEYBOARD", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_UPDATE_MONITOR {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_UPDATE_MONITOR", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_UPDATE_MOUSE {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_UPDATE_MOUSE", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_UPDATE_MOUSE_AND_DONGLE {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_UPDATE_MOUSE_AND_DONGLE", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_UPDATE_MOUSE_DONGLE {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_UPDATE_MOUSE_DONGLE", resourceCulture);
            }
        }
        
        public static string STR_NOTIFICATION_UPDATE_MULTIPLE {
            get {
                return ResourceManager.GetString("STR_NOTIFICATION_UPDATE_MULTIPLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The operation keys DOUBLE_TAP, LONG, TAP and TRIPLE_TAP are separate entries. A count of
        /// 2 maps to STR_OPERATION_DOUBLE_TAP only through caller code.
        /// </summary>
        public static string STR_OPERATION_DOUBLE_TAP {
            get {
                return ResourceManager.GetString("STR_OPERATION_DOUBLE_TAP", resourceCulture);
            }
        }
        
        public static string STR_OPERATION_LONG {
            get {
                return ResourceManager.GetString("STR_OPERATION_LONG", resourceCulture);
            }
        }
        
        public static string STR_OPERATION_TAP {
            get {
                return ResourceManager.GetString("STR_OPERATION_TAP", resourceCulture);
            }
        }
        
        public static string STR_OPERATION_TRIPLE_TAP {
            get {
                return ResourceManager.GetString("STR_OPERATION_TRIPLE_TAP", resourceCulture);
            }
        }
        
        public static string STR_PERFORMANCE_MODE {
            get {
                return ResourceManager.GetString("STR_PERFORMANCE_MODE", resourceCulture);
            }
        }

        public static string STR_PLEASE_READ_PRIVACY_POLICY {
            get {
                return ResourceManager.GetString("STR_PLEASE_READ_PRIVACY_POLICY", resourceCulture);
            }
        }

        public static string STR_PLZ_INPUT_NAME {
            get {
                return ResourceManager.GetString("STR_PLZ_INPUT_NAME", resourceCulture);
            }
        }

        public static string STR_POLLING_RATE {
            get {
                return ResourceManager.GetString("STR_POLLING_RATE", resourceCulture);
            }
        }

        /// <summary>
        /// Polling-rate properties exist for 500, 1000, 2000, 4000 and 8000. A caller holding a
        /// rate of 2000 can build STR_POLLING_RATE_2000 and pass it to ResourceManager.GetString. A
        /// rate of 250 has no property here, and such a lookup returns null unless the table holds
        /// that entry.
        /// </summary>
        public static string STR_POLLING_RATE_1000 {
            get {
                return ResourceManager.GetString("STR_POLLING_RATE_1000", resourceCulture);
            }
        }

        public static string STR_POLLING_RATE_2000 {
            get {
                return ResourceManager.GetString("STR_POLLING_RATE_2000", resourceCulture);
            }
        }

        public static string STR_POLLING_RATE_4000 {
            get {
                return ResourceManager.GetString("STR_POLLING_RATE_4000", resourceCulture);
            }
        }

        public static string STR_POLLING_RATE_500 {
            get {
                return ResourceManager.GetString("STR_POLLING_RATE_500", resourceCulture);
            }
        }

        public static string STR_POLLING_RATE_8000 {
            get {
                return ResourceManager.GetString("STR_POLLING_RATE_8000", resourceCulture);
            }
        }

        /// <summary>
        /// The privacy keys include STR_PRIVACY_SETTINGS_NOTE, _NOTE_2 and _NOTE_FULL, which are
        /// three stored texts. This class never joins NOTE and NOTE_2 to produce NOTE_FULL.
        /// </summary>
        public static string STR_PRIVACY_POLICY {
            get {
                return ResourceManager.GetString("STR_PRIVACY_POLICY", resourceCulture);
            }
        }
        
        public static string STR_PRIVACY_POLICY_BUTTON {
            get {
                return ResourceManager.GetString("STR_PRIVACY_POLICY_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_PRIVACY_POLICY_HERE {
            get {
                return ResourceManager.GetString("STR_PRIVACY_POLICY_HERE", resourceCulture);
            }
        }
        
        public static string STR_PRIVACY_SETTINGS {
            get {
                return ResourceManager.GetString("STR_PRIVACY_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_PRIVACY_SETTINGS_NOTE {
            get {
                return ResourceManager.GetString("STR_PRIVACY_SETTINGS_NOTE", resourceCulture);
            }
        }
        
        public static string STR_PRIVACY_SETTINGS_NOTE_2 {
            get {
                return ResourceManager.GetString("STR_PRIVACY_SETTINGS_NOTE_2", resourceCulture);
            }
        }
        
        public static string STR_PRIVACY_SETTINGS_NOTE_FULL {
            get {
                return ResourceManager.GetString("STR_PRIVACY_SETTINGS_NOTE_FULL", resourceCulture);
            }
        }
        
        public static string STR_PRODUCT_IMPROVEMENT {
            get {
                return ResourceManager.GetString("STR_PRODUCT_IMPROVEMENT", resourceCulture);
            }
        }

        public static string STR_PRODUCT_NAME {
            get {
                return ResourceManager.GetString("STR_PRODUCT_NAME", resourceCulture);
            }
        }

        public static string STR_PRODUCT_REGISTRATION {
            get {
                return ResourceManager.GetString("STR_PRODUCT_REGISTRATION", resourceCulture);
            }
        }
        
        public static string STR_PRODUCT_REGISTRATION_BUTTON {
            get {
                return ResourceManager.GetString("STR_PRODUCT_REGISTRATION_BUTTON", resourceCulture);
            }
        }
        
        /// <summary>
        /// The profile keys CREATE, DEFAULT, DELETE, EXPORT, IMPORT, RENAME and the others return
        /// label text only; no profile is touched by these getters.
        /// </summary>
        public static string STR_PROFILE_CREATE {
            get {
                return ResourceManager.GetString("STR_PROFILE_CREATE", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_DEFAULT {
            get {
                return ResourceManager.GetString("STR_PROFILE_DEFAULT", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_DELETE {
            get {
                return ResourceManager.GetString("STR_PROFILE_DELETE", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_EXPORT {
            get {
                return ResourceManager.GetString("STR_PROFILE_EXPORT", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_EXPORT_COMPLETE {
            get {
                return ResourceManager.GetString("STR_PROFILE_EXPORT_COMPLETE", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_IMPORT {
            get {
                return ResourceManager.GetString("STR_PROFILE_IMPORT", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_IMPORT_COMPLETE {
            get {
                return ResourceManager.GetString("STR_PROFILE_IMPORT_COMPLETE", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_MANAGEMENT {
            get {
                return ResourceManager.GetString("STR_PROFILE_MANAGEMENT", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_NEW_NAME {
            get {
                return ResourceManager.GetString("STR_PROFILE_NEW_NAME", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_RENAME {
            get {
                return ResourceManager.GetString("STR_PROFILE_RENAME", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_SWITCHING {
            get {
                return ResourceManager.GetString("STR_PROFILE_SWITCHING", resourceCulture);
            }
        }
        
        public static string STR_PROFILE_SWITCHING_SETTINGS {
            get {
                return ResourceManager.GetString("STR_PROFILE_SWITCHING_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_PRPFILE_NUMBER is read with exactly that literal, so a name built as
        /// STR_PROFILE_NUMBER would not match its entry.
        /// </summary>
        public static string STR_PRPFILE_NUMBER {
            get {
                return ResourceManager.GetString("STR_PRPFILE_NUMBER", resourceCulture);
            }
        }
        
        public static string STR_QUESTIONNAIRE {
            get {
                return ResourceManager.GetString("STR_QUESTIONNAIRE", resourceCulture);
            }
        }
        
        public static string STR_QUESTIONNAIRE_BUTTON {
            get {
                return ResourceManager.GetString("STR_QUESTIONNAIRE_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_RAPID_TRIGGER {
            get {
                return ResourceManager.GetString("STR_RAPID_TRIGGER", resourceCulture);
            }
        }
        
        public static string STR_RE {
            get {
                return ResourceManager.GetString("STR_RE", resourceCulture);
            }
        }
        
        public static string STR_RESET_HRTF {
            get {
                return ResourceManager.GetString("STR_RESET_HRTF", resourceCulture);
            }
        }
        
        public static string STR_RESET_POINT {
            get {
                return ResourceManager.GetString("STR_RESET_POINT", resourceCulture);
            }
        }
        
        public static string STR_RESTART_POINT {
            get {
                return ResourceManager.GetString("STR_RESTART_POINT", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_RGB_B, _G and _R are three entries declared in text order, B, G, R. This declaration
        /// order has no bearing on how the values are used.
        /// </summary>
        public static string STR_RGB_B {
            get {
                return ResourceManager.GetString("STR_RGB_B", resourceCulture);
            }
        }
        
        public static string STR_RGB_G {
            get {
                return ResourceManager.GetString("STR_RGB_G", resourceCulture);
            }
        }
        
        public static string STR_RGB_R {
            get {
                return ResourceManager.GetString("STR_RGB_R", resourceCulture);
            }
        }
        
        public static string STR_RIGHT {
            get {
                return ResourceManager.GetString("STR_RIGHT", resourceCulture);
            }
        }
        
        public static string STR_RP {
            get {
                return ResourceManager.GetString("STR_RP", resourceCulture);
            }
        }
        
        public static string STR_SENSITIVITY {
            get {
                return ResourceManager.GetString("STR_SENSITIVITY", resourceCulture);
            }
        }
        
        public static string STR_SIDE_TONE {
            get {
                return ResourceManager.GetString("STR_SIDE_TONE", resourceCulture);
            }
        }
        
        public static string STR_SOFTWARE_INFOMARION {
            get {
                return ResourceManager.GetString("STR_SOFTWARE_INFOMARION", resourceCulture);
            }
        }
        
        public static string STR_SOUND_PROFILE {
            get {
                return ResourceManager.GetString("STR_SOUND_PROFILE", resourceCulture);
            }
        }
        
        public static string STR_SOUND_PROFILE_SETTINGS {
            get {
                return ResourceManager.GetString("STR_SOUND_PROFILE_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_SOUND_SETTINGS {
            get {
                return ResourceManager.GetString("STR_SOUND_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_SPATIAL_SOUND {
            get {
                return ResourceManager.GetString("STR_SPATIAL_SOUND", resourceCulture);
            }
        }
        
        public static string STR_SPLASH_LOADING {
            get {
                return ResourceManager.GetString("STR_SPLASH_LOADING", resourceCulture);
            }
        }
        
        public static string STR_START_APP_UPDATE {
            get {
                return ResourceManager.GetString("STR_START_APP_UPDATE", resourceCulture);
            }
        }
        
        public static string STR_SUPPORT {
            get {
                return ResourceManager.GetString("STR_SUPPORT", resourceCulture);
            }
        }
        
        public static string STR_SUPPORT_BUTTON {
            get {
                return ResourceManager.GetString("STR_SUPPORT_BUTTON", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_SWITCH_OFF and STR_SWITCH_ON are two entries. No Boolean is mapped to them here, so
        /// the caller picks the key for true or false.
        /// </summary>
        public static string STR_SWITCH_OFF {
            get {
                return ResourceManager.GetString("STR_SWITCH_OFF", resourceCulture);
            }
        }
        
        public static string STR_SWITCH_ON {
            get {
                return ResourceManager.GetString("STR_SWITCH_ON", resourceCulture);
            }
        }
        
        public static string STR_SYSTEM_SETTINGS {
            get {
                return ResourceManager.GetString("STR_SYSTEM_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_TERMS_OF_USE {
            get {
                return ResourceManager.GetString("STR_TERMS_OF_USE", resourceCulture);
            }
        }
        
        public static string STR_TERMS_OF_USE_BUTTON {
            get {
                return ResourceManager.GetString("STR_TERMS_OF_USE_BUTTON", resourceCulture);
            }
        }
        
        /// <summary>
        /// The STR_TITLE_ keys keep title text separate from body text, as STR_TITLE_LICENSE does
        /// beside STR_LICENSE. The two are looked up apart and can resolve to different cultures
        /// when only one of them is translated.
        /// </summary>
        public static string STR_TITLE_APP_SETTINGS {
            get {
                return ResourceManager.GetString("STR_TITLE_APP_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_TITLE_ERROR_NOT_CONNECTED_MOUSE {
            get {
                return ResourceManager.GetString("STR_TITLE_ERROR_NOT_CONNECTED_MOUSE", resourceCulture);
            }
        }
        
        public static string STR_TITLE_FW_UPDATE {
            get {
                return ResourceManager.GetString("STR_TITLE_FW_UPDATE", resourceCulture);
            }
        }
        
        public static string STR_TITLE_LICENSE {
            get {
                return ResourceManager.GetString("STR_TITLE_LICENSE", resourceCulture);
            }
        }
        
        public static string STR_TITLE_PRIVACY_POLICY {
            get {
                return ResourceManager.GetString("STR_TITLE_PRIVACY_POLICY", resourceCulture);
            }
        }
        
        public static string STR_TITLE_PRODUCT_IMPROVEMENT {
            get {
                return ResourceManager.GetString("STR_TITLE_PRODUCT_IMPROVEMENT", resourceCulture);
            }
        }
        
        public static string STR_TITLE_SELECT_COLOR {
            get {
                return ResourceManager.GetString("STR_TITLE_SELECT_COLOR", resourceCulture);
            }
        }
        
        public static string STR_TITLE_TERMS_OF_USE {
            get {
                return ResourceManager.GetString("STR_TITLE_TERMS_OF_USE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The tutorial keys pair a DESCRIPTION with a SUB_TITLE for ESA and for
        /// TOUCH_SENSOR_FUNCTION, plus one STR_TUTORIAL_TITLE. Adding a tutorial topic means adding
        /// two entries and two properties.
        /// </summary>
        public static string STR_TUTORIAL_DESCRIPTION_ESA {
            get {
                return ResourceManager.GetString("STR_TUTORIAL_DESCRIPTION_ESA", resourceCulture);
            }
        }
        
        public static string STR_TUTORIAL_DESCRIPTION_TOUCH_SENSOR_FUNCTION {
            get {
                return ResourceManager.GetString("STR_TUTORIAL_DESCRIPTION_TOUCH_SENSOR_FUNCTION", resourceCulture);
            }
        }
        
        public static string STR_TUTORIAL_SUB_TITLE_ESA {
            get {
                return ResourceManager.GetString("STR_TUTORIAL_SUB_TITLE_ESA", resourceCulture);
            }
        }
        
        public static string STR_TUTORIAL_SUB_TITLE_TOUCH_SENSOR_FUNCTION {
            get {
                return ResourceManager.GetString("STR_TUTORIAL_SUB_TITLE_TOUCH_SENSOR_FUNCTION", resourceCulture);
            }
        }
        
        public static string STR_TUTORIAL_TITLE {
            get {
                return ResourceManager.GetString("STR_TUTORIAL_TITLE", resourceCulture);
            }
        }

        /// <summary>
        /// The STR_UPDATE_ERROR_ keys (BATTERY, CONNECTION, LR_NOT_CONNECTED, MOUSE_LOW_BATTERY,
        /// MOUSE_NOT_WIRED, NETWORK) are separate from STR_MSG_UPDATE_ERROR_LOW_BATTERY. Similar
        /// names do not share text; each is its own entry.
        /// </summary>
        public static string STR_UPDATE_CANCEL {
            get {
                return ResourceManager.GetString("STR_UPDATE_CANCEL", resourceCulture);
            }
        }

        public static string STR_UPDATE_COMPLETION {
            get {
                return ResourceManager.GetString("STR_UPDATE_COMPLETION", resourceCulture);
            }
        }

        public static string STR_UPDATE_CONFIRMATION {
            get {
                return ResourceManager.GetString("STR_UPDATE_CONFIRMATION", resourceCulture);
            }
        }

        public static string STR_UPDATE_CONTENTS {
            get {
                return ResourceManager.GetString("STR_UPDATE_CONTENTS", resourceCulture);
            }
        }

        public static string STR_UPDATE_DOWNLOAD_NOW {
            get {
                return ResourceManager.GetString("STR_UPDATE_DOWNLOAD_NOW", resourceCulture);
            }
        }

        public static string STR_UPDATE_ERROR_BATTERY {
            get {
                return ResourceManager.GetString("STR_UPDATE_ERROR_BATTERY", resourceCulture);
            }
        }

        public static string STR_UPDATE_ERROR_CONNECTION {
            get {
                return ResourceManager.GetString("STR_UPDATE_ERROR_CONNECTION", resourceCulture);
            }
        }

        public static string STR_UPDATE_ERROR_LR_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("STR_UPDATE_ERROR_LR_NOT_CONNECTED", resourceCulture);
            }
        }

        public static string STR_UPDATE_ERROR_MOUSE_LOW_BATTERY {
            get {
                return ResourceManager.GetString("STR_UPDATE_ERROR_MOUSE_LOW_BATTERY", resourceCulture);
            }
        }

        public static string STR_UPDATE_ERROR_MOUSE_NOT_WIRED {
            get {
                return ResourceManager.GetString("STR_UPDATE_ERROR_MOUSE_NOT_WIRED", resourceCulture);
            }
        }

        public static string STR_UPDATE_ERROR_NETWORK {
            get {
                return ResourceManager.GetString("STR_UPDATE_ERROR_NETWORK", resourceCulture);
            }
        }

        public static string STR_UPDATE_NOTE {
            get {
                return ResourceManager.GetString("STR_UPDATE_NOTE", resourceCulture);
            }
        }

        public static string STR_UPDATE_NOTE_KEYBOARD {
            get {
                return ResourceManager.GetString("STR_UPDATE_NOTE_KEYBOARD", resourceCulture);
            }
        }

        public static string STR_UPDATE_NOTE_MOUSE {
            get {
                return ResourceManager.GetString("STR_UPDATE_NOTE_MOUSE", resourceCulture);
            }
        }

        public static string STR_UPDATE_NOTE_MOUSE_DONGLE {
            get {
                return ResourceManager.GetString("STR_UPDATE_NOTE_MOUSE_DONGLE", resourceCulture);
            }
        }

        public static string STR_UPDATE_NOTE_TWS {
            get {
                return ResourceManager.GetString("STR_UPDATE_NOTE_TWS", resourceCulture);
            }
        }

        public static string STR_USB_TRANSCEIVER_MODE {
            get {
                return ResourceManager.GetString("STR_USB_TRANSCEIVER_MODE", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_UUID and STR_UUID_TITLE return stored text only; these getters neither generate nor
        /// read any identifier.
        /// </summary>
        public static string STR_UUID {
            get {
                return ResourceManager.GetString("STR_UUID", resourceCulture);
            }
        }
        
        public static string STR_UUID_TITLE {
            get {
                return ResourceManager.GetString("STR_UUID_TITLE", resourceCulture);
            }
        }
        
        public static string STR_VERSION {
            get {
                return ResourceManager.GetString("STR_VERSION", resourceCulture);
            }
        }
        
        public static string STR_VERSION_INFORMATION {
            get {
                return ResourceManager.GetString("STR_VERSION_INFORMATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// Besides the base STR_VERSION_INFORMATION, version-information keys exist for HEADSET,
        /// HEADSET_L, HEADSET_R, KEYBOARD, MOUSE, MOUSE_DONGLE and TX. A missing part key returns
        /// null, not the base text.
        /// </summary>
        public static string STR_VERSION_INFORMATION_HEADSET {
            get {
                return ResourceManager.GetString("STR_VERSION_INFORMATION_HEADSET", resourceCulture);
            }
        }
        
        public static string STR_VERSION_INFORMATION_HEADSET_L {
            get {
                return ResourceManager.GetString("STR_VERSION_INFORMATION_HEADSET_L", resourceCulture);
            }
        }
        
        public static string STR_VERSION_INFORMATION_HEADSET_R {
            get {
                return ResourceManager.GetString("STR_VERSION_INFORMATION_HEADSET_R", resourceCulture);
            }
        }

        public static string STR_VERSION_INFORMATION_KEYBOARD {
            get {
                return ResourceManager.GetString("STR_VERSION_INFORMATION_KEYBOARD", resourceCulture);
            }
        }

        public static string STR_VERSION_INFORMATION_MOUSE {
            get {
                return ResourceManager.GetString("STR_VERSION_INFORMATION_MOUSE", resourceCulture);
            }
        }
        
        public static string STR_VERSION_INFORMATION_MOUSE_DONGLE {
            get {
                return ResourceManager.GetString("STR_VERSION_INFORMATION_MOUSE_DONGLE", resourceCulture);
            }
        }
        
        public static string STR_VERSION_INFORMATION_TX {
            get {
                return ResourceManager.GetString("STR_VERSION_INFORMATION_TX", resourceCulture);
            }
        }
        
        public static string STR_VOICE_FOCUS {
            get {
                return ResourceManager.GetString("STR_VOICE_FOCUS", resourceCulture);
            }
        }
        
        /// <summary>
        /// _HS_GAMECHAT, _HS_VOL and _OS are three keys under STR_VOLUME_DIAL_SETTINGS, and each is
        /// its own entry.
        /// </summary>
        public static string STR_VOLUME_DIAL_SETTINGS {
            get {
                return ResourceManager.GetString("STR_VOLUME_DIAL_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_DIAL_SETTINGS_HS_GAMECHAT {
            get {
                return ResourceManager.GetString("STR_VOLUME_DIAL_SETTINGS_HS_GAMECHAT", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_DIAL_SETTINGS_HS_VOL {
            get {
                return ResourceManager.GetString("STR_VOLUME_DIAL_SETTINGS_HS_VOL", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_DIAL_SETTINGS_OS {
            get {
                return ResourceManager.GetString("STR_VOLUME_DIAL_SETTINGS_OS", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_LEVEL {
            get {
                return ResourceManager.GetString("STR_VOLUME_LEVEL", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_SETTINGS {
            get {
                return ResourceManager.GetString("STR_VOLUME_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_WIRED and STR_WIRELESS are two entries; no connection type is read here.
        /// </summary>
        public static string STR_WIRED {
            get {
                return ResourceManager.GetString("STR_WIRED", resourceCulture);
            }
        }
        
        public static string STR_WIRELESS {
            get {
                return ResourceManager.GetString("STR_WIRELESS", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the three after it have no STR_ prefix but are read from the same table,
        /// with the same manager and culture. A culture-specific entry for one of them takes
        /// precedence over the neutral one, exactly as for any STR_ key, and the value is returned
        /// as stored.
        /// </summary>
        public static string UPDATE_FILE_PX_MK2 {
            get {
                return ResourceManager.GetString("UPDATE_FILE_PX_MK2", resourceCulture);
            }
        }
        
        public static string UPDATE_FILE_PZ {
            get {
                return ResourceManager.GetString("UPDATE_FILE_PZ", resourceCulture);
            }
        }
        
        public static string UPDATE_FILE_PZ_L {
            get {
                return ResourceManager.GetString("UPDATE_FILE_PZ_L", resourceCulture);
            }
        }
        
        public static string UPDATE_FILE_PZ_PLUS {
            get {
                return ResourceManager.GetString("UPDATE_FILE_PZ_PLUS", resourceCulture);
            }
        }
    }
}
