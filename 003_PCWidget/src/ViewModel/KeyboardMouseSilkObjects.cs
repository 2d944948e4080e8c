/*
 * Turns key codes of many enum types (keyboard usages, physical key positions, mouse buttons,
 * media, macro, special, function and modifier codes) into the label text and images painted on a
 * key, and writes them onto a KeyboardMouseSilkObject. The public SetSilkObject asks GetSilk for
 * the raw entry, choosing a static table by the enum type of the code. KeySilkObject entries are
 * narrowed first by the target's SilkType and then by language in SetLocationSilkObject, which may
 * add an overlay image through SetLocationImageObject. Every path ends in the private
 * SetSilkObject switch, which clears the target and fills its fields according to the runtime
 * shape of the entry. All tables, and the images GetImage loads from application resources, are
 * built once during type initialization and are shared by every call.
 */
using PCWidget.Communication;
using PCWidget.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Keeps no instance state: every lookup reads static readonly dictionaries filled in field
    /// order when the type initializes, so any exception raised while building a table or loading
    /// an image surfaces as a TypeInitializationException on first use of the class.
    /// </summary>
    static class KeyboardMouseSilkObjects
    {
        /// <summary>
        /// Holds one LanguageSilkObjects per display context, so a key can show different labels in
        /// the keybind mini key, key list, macro editor and other contexts while sharing a default.
        /// </summary>
        public class KeySilkObject
        {
            /// <summary>
            /// After construction this always has exactly seven entries, one per SILK_TYPES value
            /// added below; the public SetSilkObject indexes it with target.SilkType, so a SilkType
            /// outside these seven throws KeyNotFoundException.
            /// </summary>
            public Dictionary<SILK_TYPES, LanguageSilkObjects> Silks { get; } = new ();

            /// <summary>
            /// Only keyboardBaseSilk is required; every omitted context reuses it. The Enter row of
            /// STANDARD_KEY_SILK_OBJECTS passes a second positional argument, which lands in
            /// keybindMiniKeySilk, plus a named macroEditSilk, so KEYBIND_MINIKEY and MACRO_EDIT
            /// get their own sets while the other five contexts map to the base set.
            /// </summary>
            public KeySilkObject
                (
                     LanguageSilkObjects keyboardBaseSilk
                    ,LanguageSilkObjects keybindMiniKeySilk = null
                    ,LanguageSilkObjects keybindListKeySilk = null
                    ,LanguageSilkObjects keybindTargetSilk = null
                    ,LanguageSilkObjects keybindStaticSilk = null
                    ,LanguageSilkObjects keybindEditSilk = null
                    ,LanguageSilkObjects macroEditSilk = null
                )
            {
                // The null-coalescing fallback stores a reference to the same base
                // LanguageSilkObjects instance, so several contexts can point at one shared
                // object.
                Silks.Add(SILK_TYPES.KEYBIND_TARGET,keybindTargetSilk ?? keyboardBaseSilk);
                Silks.Add(SILK_TYPES.KEYBIND_CURRENT_STATIC_VALUE,keybindStaticSilk ?? keyboardBaseSilk);
                Silks.Add(SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE,keybindEditSilk ?? keyboardBaseSilk);
                // Stored without a fallback, so keyboardBaseSilk must not be null: a null here
                // would make the Silks[language] lookup in SetLocationSilkObject throw
                // NullReferenceException for this context and for every omitted one.
                Silks.Add(SILK_TYPES.KEYBOARD_BASE,keyboardBaseSilk);
                Silks.Add(SILK_TYPES.KEYBIND_MINIKEY,keybindMiniKeySilk ?? keyboardBaseSilk);
                Silks.Add(SILK_TYPES.KEYBIND_KEY_LIST,keybindListKeySilk ?? keyboardBaseSilk);
                Silks.Add(SILK_TYPES.MACRO_EDIT,macroEditSilk ?? keyboardBaseSilk);
            }
        }

        /// <summary>
        /// Holds one raw label value per language. Values are typed object because an entry may be
        /// a string, a tuple of strings, a tuple of text and image, an image, an ImageSilkObject, a
        /// MouseButtonImageContents or null; the private SetSilkObject switch decides how each
        /// shape is drawn.
        /// </summary>
        public class LanguageSilkObjects
        {
            /// <summary>
            /// Always holds exactly the six languages added by the constructor; looking up any
            /// other MULTI_LANGUAGE value throws KeyNotFoundException.
            /// </summary>
            public Dictionary<MULTI_LANGUAGE, object> Silks { get; } = new();

            /// <summary>
            /// The argument order is fixed as US, JP, UK, FR, NOR, DE, and every table row below
            /// relies on it. Nulls are stored as given and later fall to the default case of the
            /// dispatch switch, which returns false.
            /// </summary>
            public LanguageSilkObjects(object us,object jp,object uk,object fr,object nor,object de)
            {
                Silks.Add(MULTI_LANGUAGE.US,us);
                Silks.Add(MULTI_LANGUAGE.JP,jp);
                Silks.Add(MULTI_LANGUAGE.UK,uk);
                Silks.Add(MULTI_LANGUAGE.FR,fr);
                Silks.Add(MULTI_LANGUAGE.NOR,nor);
                Silks.Add(MULTI_LANGUAGE.DE,de);
            }
        }

        /// <summary>
        /// Pairs an image value with alternate text. ImageSilk stays typed object so it can hold
        /// either a bitmap or a MouseButtonImageContents, and SetLocationSilkObject branches on
        /// which one it is.
        /// </summary>
        public class ImageSilkObject
        {
            public ImageSilkObject(object imageSilk,string alt = null)
            {
                ImageSilk = imageSilk;
                // A null alt becomes an empty string, so ImageAlt on the target is never set to
                // null through this object.
                Alt = alt ?? string.Empty;
            }

            /// <summary>
            /// Set only by the constructor; the private setters keep a wrapper unchanged once it
            /// sits in a shared table.
            /// </summary>
            public object ImageSilk { get; private set; }

            public string Alt { get; private set; }
        }

        /// <summary>
        /// Public entry point; returns false when no table has the code or the entry's shape is
        /// unsupported. Example: STANDARD_KEY 0x2C with target.SilkType MACRO_EDIT and language US
        /// finds a KeySilkObject, picks its macroEditSilk set, reads the string "SPACE" and writes
        /// it to SilkString after clearing the target, returning true. Codes whose table holds
        /// plain strings skip the context and language steps and are written directly.
        /// </summary>
        public static bool SetSilkObject(Enum keyCode, KeyboardMouseSilkObject target,MULTI_LANGUAGE language = MULTI_LANGUAGE.US)
        {
            // Every branch below assigns ret, so this initial value is never returned as is.
            var ret = true;
            // KeySilkObject values come from the STANDARD_KEY, SPECIAL_KEY, KEYCODE_MODIFY and
            // USB_KEY_LOCATION_TABLE tables; they need the context and language selection, the
            // other tables hold ready-to-draw values.
            if (GetSilk(keyCode) is KeySilkObject keySilkObj)    //一般的なシルク
            {
                // target.SilkType picks the context set before the language is applied, so the
                // target's SilkType must already be set to one of the seven SILK_TYPES keys.
                ret = SetLocationSilkObject(keySilkObj.Silks[target.SilkType],target,keyCode,language);
            }
            else
            {
                // Matches any non-null value; here that is a string from the mouse button, mouse
                // position, media, macro or function key tables, each the same for every language.
                if (GetSilk(keyCode) is { } silkObj)//直接指定されたシルク
                {
                    // For a MouseButtonViewModel the target is not cleared first, so only the
                    // fields written by the entry's shape change; a string entry replaces
                    // SilkString and leaves any SilkImage, ImageContents or other strings as they
                    // were.
                    if (target is MouseButtonViewModel)
                    {
                        // The language is recorded even though direct entries don't vary by
                        // language, keeping MultiLanguage in step with the call.
                        target.MultiLanguage = language;
                        ret = SetSilkObject(silkObj, target, contentsLabelObj: null, needInit: false);
                    }
                    else
                    {
                        target.MultiLanguage = language;
                        // Uses the default needInit of true, so all seven display fields are
                        // cleared before the string is written.
                        ret = SetSilkObject(silkObj,target);
                    }
                }
                else
                {
                    // Neither table had the code: the target is left completely untouched,
                    // MultiLanguage included.
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Resolves the entry for one language and first tries an image-content entry with an
        /// overlay image; it returns true early only when that overlay step succeeds, and otherwise
        /// falls through to the generic dispatch of the raw entry.
        /// </summary>
        private static bool SetLocationSilkObject(LanguageSilkObjects objects,KeyboardMouseSilkObject target,Enum keyCode,MULTI_LANGUAGE language)
        {
            // The six languages are the only keys, so an unknown language throws here before
            // anything on the target changes.
            if(objects.Silks[language] is ImageSilkObject imageSilkObj)
            {
                target.MultiLanguage = language;
                // A wrapped MouseButtonImageContents needs an overlay from SetLocationImageObject;
                // when none is found the whole wrapper goes through the generic dispatch at the
                // end, which still sets ImageAlt and ImageContents but adds no overlay.
                if(imageSilkObj.ImageSilk is MouseButtonImageContents)
                {
                    // SetLocationImageObject receives the wrapper itself, so the dispatch sees an
                    // ImageSilkObject and copies its Alt before drawing the contents and the
                    // overlay.
                    if(SetLocationImageObject(imageSilkObj,target,keyCode))
                    {
                        return true;
                    }
                }
                else if(imageSilkObj.ImageSilk is BitmapImage bitmapImage)
                {
                    // A wrapped bitmap is dispatched with the wrapper so Alt reaches ImageAlt, and
                    // this result is returned as is, with no fallback; a wrapper holding any other
                    // kind of value falls to the final dispatch.
                    return SetSilkObject(imageSilkObj,target);
                }
            }
            else if(objects.Silks[language] is MouseButtonImageContents buttonImage)
            {
                target.MultiLanguage = language;
                // Traced for position 0x3D and JP: the overlay table has that position, so
                // ImageContents becomes the "Enter" contents and the ENTER_ICN bitmap is then
                // written to SilkImage on top of it without clearing, and the method returns true.
                if(SetLocationImageObject(buttonImage,target,keyCode))
                {
                    return true;
                }
            }

            // Handles plain strings, tuples, bitmaps and nulls, and also image contents for which
            // no overlay was found or the overlay dispatch returned false; those are applied again
            // from a cleared target, with ImageContents set and the result true.
            return SetSilkObject(objects,target,language);
        }

        /// <summary>
        /// Looks up an overlay for the key code, position table first and then the STANDARD_KEY
        /// table; any other enum type, or a code absent from both, returns false without touching
        /// the target.
        /// </summary>
        private static bool SetLocationImageObject(object imageSilk, KeyboardMouseSilkObject target, Enum keyCode)
        {
            // The position table has a single entry, 0x3D, so only the Enter key position gets an
            // overlay this way.
            if (keyCode is USB_KEY_LOCATION_TABLE location)
            {
                if (LOCATION_IMAGE_CONTENTS_SILK_OBJECTS.TryGetValue(location, out var contentsLabelObj))
                {
                    // The overlay goes in as contentsLabelObj, so the dispatch first draws the
                    // image contents and then draws the overlay with needInit false, adding to the
                    // target instead of clearing it.
                    return SetSilkObject(imageSilk, target, contentsLabelObj);
                }
            }
            if (keyCode is STANDARD_KEY standardKey)
            {
                // The table is keyed by Enum, so standardKey is boxed and compared by Enum
                // equality, which checks both the enum type and the value; a
                // USB_KEY_LOCATION_TABLE value with the same number never matches
                // STANDARD_KEY.ENTER. Only a code equal to STANDARD_KEY.ENTER gets the overlay,
                // for example the MiniEnter contents of the Enter row's mini key set.
                if (KEYCODE_IMAGE_CONTENTS_SILK_OBJECTS.TryGetValue(standardKey, out var contentsLabelObj))
                {
                    return SetSilkObject(imageSilk, target, contentsLabelObj);
                }
            }
            // Returning false sends SetLocationSilkObject to its generic fallback, so the entry is
            // still drawn, only without an overlay.
            return false;
        }

        /// <summary>
        /// Records the language on the target and dispatches the raw entry; an unknown language
        /// throws KeyNotFoundException before dispatch.
        /// </summary>
        private static bool SetSilkObject(LanguageSilkObjects objects,KeyboardMouseSilkObject target,MULTI_LANGUAGE language)
        {
            target.MultiLanguage = language;
            return SetSilkObject(objects.Silks[language], target);
        }

        /// <summary>
        /// Core dispatch: optionally clears the target, then writes fields according to the runtime
        /// type of silkobj. Returns false for null or an unsupported shape; nested calls for
        /// wrapped images and overlays return their own result, which replaces ret.
        /// </summary>
        private static bool SetSilkObject(object silkobj, KeyboardMouseSilkObject target, object contentsLabelObj = null, bool needInit = true)
        {
            // The default case and nested calls reassign ret; every other case leaves it true.
            var ret = true;

            // Nested calls pass needInit false so the parts already written earlier in the same
            // operation survive; without it the text-plus-image tuple would erase its own
            // SilkString when drawing the image, and an overlay would erase the contents drawn
            // before it.
            if (needInit)
            {
                // Resets every display field so text or images from a previously shown key can't
                // remain; after a two-line tuple, a later plain string leaves SilkString2 empty
                // instead of showing the old second line.
                target.SilkString = string.Empty;
                target.SilkString1 = string.Empty;
                target.SilkString2 = string.Empty;
                target.SilkString3 = string.Empty;
                target.SilkImage = null;
                target.ImageContents = null;
                target.ImageAlt = string.Empty;
            }
            
            // A null silkobj matches no type pattern and goes to default. The tuple cases need
            // their exact generic types because Tuple classes are invariant.
            switch (silkobj)
            {
                // Multi-line labels such as the caps lock row arrive as one string containing CR
                // LF and are stored unchanged. An empty string still matches here, sets an empty
                // SilkString and returns true, unlike a null entry, which returns false.
                case string labelString:
                {
                    target.SilkString = labelString;
                    break;
                }
                // Alt is copied first, then the wrapped value is drawn without clearing, then the
                // overlay if one was passed; when an overlay is given, the returned value is the
                // overlay's result.
                case ImageSilkObject imageSilkObject:
                {
                    target.ImageAlt = imageSilkObject.Alt;
                    ret = SetSilkObject(imageSilkObject.ImageSilk,target,needInit: false);
                    if(contentsLabelObj is not null)
                    {
                        ret = SetSilkObject(contentsLabelObj, target, needInit: false);
                    }
                    break;
                }
                // The bitmaps built by GetImage land here because BitmapImage derives from
                // ImageSource; the arrow, backspace and space icons in the tables take this case.
                case ImageSource imageSource:
                {
                    target.SilkImage = imageSource;
                    break;
                }
                // Matches only a tuple whose declared second type is exactly ImageSource; a
                // Tuple<string, BitmapImage> is a different closed type and is handled by the next
                // case.
                case Tuple<string, ImageSource> stringImgSource:
                {
                        target.SilkString = stringImgSource.Item1;
                        target.SilkImage = stringImgSource.Item2;

                        break;
                }
                // Tuple.Create with a GetImage result builds this type, because GetImage returns
                // BitmapImage; the Fn+ up and Fn+ down rows of SPECIAL_KEY_SILK_OBJECTS are drawn
                // here as text and arrow image together.
                case Tuple<string, BitmapImage> stringBitImage:
                {
                    target.SilkString = stringBitImage.Item1;
                    target.SilkImage = stringBitImage.Item2;
                    break;
                }
                // Text plus a wrapped image: the text and Alt are set first and the wrapped value
                // is drawn without clearing so the text survives; Item2 must not be null or
                // reading Alt throws NullReferenceException.
                case Tuple<string, ImageSilkObject> stringImageSourceObj:
                {
                    target.SilkString = stringImageSourceObj.Item1;
                    target.ImageAlt = stringImageSourceObj.Item2.Alt;
                    ret = SetSilkObject(stringImageSourceObj.Item2.ImageSilk,target, needInit: false);
                    break;
                }
                // Two strings fill SilkString and SilkString2 and leave SilkString1 as cleared.
                // Example: position 0x21 for DE holds ("Q","@"), giving SilkString "Q" and
                // SilkString2 "@".
                case Tuple<string, string> twinKeysTopBottom:
                {
                    target.SilkString = twinKeysTopBottom.Item1;
                    target.SilkString2 = twinKeysTopBottom.Item2;
                    break;
                }
                // Three strings fill SilkString, SilkString1 and SilkString2. Example: position
                // 0x0F for US holds ("`","~",""), giving those three values and leaving
                // SilkString3 as cleared.
                case Tuple<string, string, string> threeKeysTopBottom:
                {
                    target.SilkString = threeKeysTopBottom.Item1;
                    target.SilkString1 = threeKeysTopBottom.Item2;
                    target.SilkString2 = threeKeysTopBottom.Item3;

                    break;
                }
                // Four strings fill all four text fields in order.
                case Tuple<string, string, string, string> fourKeysTopBottom:
                {
                    target.SilkString = fourKeysTopBottom.Item1;
                    target.SilkString1 = fourKeysTopBottom.Item2;
                    target.SilkString2 = fourKeysTopBottom.Item3;
                    target.SilkString3 = fourKeysTopBottom.Item4;

                    break;
                }
                // Sets the image contents first so a following overlay is drawn on top of them
                // without clearing.
                case MouseButtonImageContents mouseButtonImageContents:
                {
                    target.ImageContents = mouseButtonImageContents;
                    if(contentsLabelObj is not null)
                    {
                        ret = SetSilkObject(contentsLabelObj, target, needInit: false);
                    }
                    break;
                }
                // Reached for null entries, such as US at position 0x0D, and for any unsupported
                // type; with needInit true the target was already cleared, so the key is left
                // blank and false is returned.
                default:
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the raw table entry for a code, or null. The enum type of the code chooses the
        /// table, and the result is the shared instance held by that table, not a copy, so changing
        /// it changes every later lookup.
        /// </summary>
        public static object GetSilk(Enum keyCode)
        {
            // Stays null when the enum type has no table here or the code is absent from its
            // table.
            object ret = null;
            // Each branch tests a different enum type, so at most one runs and their order doesn't
            // change the result.
            if(keyCode is USB_KEY_LOCATION_TABLE location)
            {
                if (KEY_LOCATION_SILK_OBJECTS.TryGetValue(location, out var obj))
                {
                    ret = obj;
                }
                
            }
            else if (keyCode is BUTTONS button)
            {
                // Mouse button positions map to plain strings that the public SetSilkObject writes
                // directly.
                if(MOUSE_LOCATION_SILK_OBJECTS.TryGetValue(button, out var obj))
                {
                    ret = obj;
                }
            }
            else if (keyCode is KEYCODE_MOUSE mouseKeyCode)
            {
                // Uses the same resource strings as the MOUSE_BUTTON table, but keyed by the
                // KEYCODE_MOUSE numbering.
                if (MOUSE_MOUSE_BUTTON_SILK_OBJECTS.TryGetValue(mouseKeyCode, out var obj))
                {
                    ret = obj;
                }
            }
            else if (keyCode is STANDARD_KEY standardKey)
            {
                if (STANDARD_KEY_SILK_OBJECTS.TryGetValue(standardKey, out var obj))
                {
                    ret = obj;
                }
            }
            else if (keyCode is MOUSE_BUTTON mouseButton)
            {
                if(KEYBOARD_MOUSE_BUTTON_SILK_OBJECTS.TryGetValue(mouseButton,out var obj))
                {
                    ret = obj;
                }
            }
            else if(keyCode is CONSUMER_KEY consumerKeyCode)
            {
                // CONSUMER_KEY and KEYCODE_CONSUMER further down share the same media strings but
                // use different numeric codes, so each enum type needs its own table.
                if(KEYBOARD_CONSUMER_KEY_SILK_OBJECTS.TryGetValue(consumerKeyCode, out var obj))
                {
                    ret = obj;
                }
            }
            else if(keyCode is MACRO_KEY macroKeyCode)
            {
                // Macro codes map to strings that were formatted once when the table was built.
                if (MACRO_KEY_SILK_OBJECTS.TryGetValue(macroKeyCode, out var obj))
                {
                    ret = obj;
                }
            }
            else if(keyCode is SPECIAL_KEY specialKey)
            {
                // Special keys return a KeySilkObject and so go through the context and language
                // selection like standard keys.
                if (SPECIAL_KEY_SILK_OBJECTS.TryGetValue(specialKey, out var obj))
                {
                    ret = obj;
                }
            }
            else if(keyCode is FUNCTION_KEY functionKey)
            {
                // Function key codes map to short plain strings, the same in every language and
                // context.
                if (FUNCTION_KEY_SILK_OBJECTS.TryGetValue(functionKey, out var obj))
                {
                    ret = obj;
                }
            }
            else if(keyCode is KEYCODE_CONSUMER mouseConsumerKeyCode)
            {
                if(MOUSE_CONSUMER_KEY_SILK_OBJECTS.TryGetValue(mouseConsumerKeyCode, out var obj))
                {
                    ret = obj;
                }
            }
            else if(keyCode is KEYCODE_MODIFY modifyKeyCode)
            {
                // Modifier codes return a KeySilkObject, so the target's SilkType and the language
                // still select the text.
                if(MOUSE_MODIFY_KEY_SILK_OBJECTS.TryGetValue(modifyKeyCode, out var obj))
                {
                    ret = obj;
                }

            }

            // Returning null makes the public SetSilkObject return false without touching the
            // target.
            return ret;
        }

        /// <summary>
        /// Labels for each standard key code, used by the context and language path. Row order
        /// doesn't matter because lookups go by key, but each key may appear only once, since the
        /// collection initializer calls Add and a duplicate throws during type initialization. A
        /// row with one argument shows the same set in all seven contexts; rows with a second
        /// argument or a named macroEditSilk change only those contexts. Rows with empty strings in
        /// most languages produce a blank label that still counts as success.
        /// </summary>
        private static readonly Dictionary<STANDARD_KEY, KeySilkObject> STANDARD_KEY_SILK_OBJECTS = new() 
        {
                { (STANDARD_KEY)(0x00), new KeySilkObject( new LanguageSilkObjects("","","","","","")) } //なし
              , { (STANDARD_KEY)0x04, new KeySilkObject( new LanguageSilkObjects("A","A","A","Q","A","A")) }//a
              , { (STANDARD_KEY)0x05, new KeySilkObject( new LanguageSilkObjects("B","B","B","B","B","B")) } //b
              , { (STANDARD_KEY)0x06, new KeySilkObject( new LanguageSilkObjects("C","C","C","C","C","C")) } //c
              , { (STANDARD_KEY)0x07, new KeySilkObject( new LanguageSilkObjects("D","D","D","D","D","D")) } //d
              , { (STANDARD_KEY)0x08, new KeySilkObject( new LanguageSilkObjects("E","E","E","E","E","E")) } //e
              , { (STANDARD_KEY)0x09, new KeySilkObject( new LanguageSilkObjects("F","F","F","F","F","F")) } //f
              , { (STANDARD_KEY)0x0A, new KeySilkObject( new LanguageSilkObjects("G","G","G","G","G","G")) } //g
              , { (STANDARD_KEY)0x0B, new KeySilkObject( new LanguageSilkObjects("H","H","H","H","H","H")) } //h
              , { (STANDARD_KEY)0x0C, new KeySilkObject( new LanguageSilkObjects("I","I","I","I","I","I")) } //i
              , { (STANDARD_KEY)0x0D, new KeySilkObject( new LanguageSilkObjects("J","J","J","J","J","J")) } //j
              , { (STANDARD_KEY)0x0E, new KeySilkObject( new LanguageSilkObjects("K","K","K","K","K","K")) } //k
              , { (STANDARD_KEY)0x0F, new KeySilkObject( new LanguageSilkObjects("L","L","L","L","L","L")) } //l
              , { (STANDARD_KEY)0x10, new KeySilkObject( new LanguageSilkObjects("M","M","M",",","M","M")) } //m
              , { (STANDARD_KEY)0x11, new KeySilkObject( new LanguageSilkObjects("N","N","N","N","N","N")) } //n
              , { (STANDARD_KEY)0x12, new KeySilkObject( new LanguageSilkObjects("O","O","O","O","O","O")) } //o
              , { (STANDARD_KEY)0x13, new KeySilkObject( new LanguageSilkObjects("P","P","P","P","P","P")) } //p
              , { (STANDARD_KEY)0x14, new KeySilkObject( new LanguageSilkObjects("Q","Q","Q","A","Q","Q")) } //q
              , { (STANDARD_KEY)0x15, new KeySilkObject( new LanguageSilkObjects("R","R","R","R","R","R")) } //r
              , { (STANDARD_KEY)0x16, new KeySilkObject( new LanguageSilkObjects("S","S","S","S","S","S")) } //s
              , { (STANDARD_KEY)0x17, new KeySilkObject( new LanguageSilkObjects("T","T","T","T","T","T")) } //t
              , { (STANDARD_KEY)0x18, new KeySilkObject( new LanguageSilkObjects("U","U","U","U","U","U")) } //u
              , { (STANDARD_KEY)0x19, new KeySilkObject( new LanguageSilkObjects("V","V","V","V","V","V")) } //v
              , { (STANDARD_KEY)0x1A, new KeySilkObject( new LanguageSilkObjects("W","W","W","Z","W","W")) } //w
              , { (STANDARD_KEY)0x1B, new KeySilkObject( new LanguageSilkObjects("X","X","X","X","X","X")) } //x
              , { (STANDARD_KEY)0x1C, new KeySilkObject( new LanguageSilkObjects("Y","Y","Y","Y","Y","Z")) } //y
              , { (STANDARD_KEY)0x1D, new KeySilkObject( new LanguageSilkObjects("Z","Z","Z","W","Z","Y")) } //z
              , { (STANDARD_KEY)0x1E, new KeySilkObject( new LanguageSilkObjects("1","1","1","&","1","1")) } //1
              , { (STANDARD_KEY)0x1F, new KeySilkObject( new LanguageSilkObjects("2","2","2","é","2","2")) } //2
              , { (STANDARD_KEY)0x20, new KeySilkObject( new LanguageSilkObjects("3","3","3","\"","3","3")) } //3
              , { (STANDARD_KEY)0x21, new KeySilkObject( new LanguageSilkObjects("4","4","4","'","4","4")) } //4
              , { (STANDARD_KEY)0x22, new KeySilkObject( new LanguageSilkObjects("5","5","5","(","5","5")) } //5
              , { (STANDARD_KEY)0x23, new KeySilkObject( new LanguageSilkObjects("6","6","6","-","6","6")) } //6
              , { (STANDARD_KEY)0x24, new KeySilkObject( new LanguageSilkObjects("7","7","7","è","7","7")) } //7
              , { (STANDARD_KEY)0x25, new KeySilkObject( new LanguageSilkObjects("8","8","8","_","8","8")) } //8
              , { (STANDARD_KEY)0x26, new KeySilkObject( new LanguageSilkObjects("9","9","9","ç","9","9")) } //9
              , { (STANDARD_KEY)0x27, new KeySilkObject( new LanguageSilkObjects("0","0","0","à","0","0")) } //0
              , { (STANDARD_KEY)0x28, new KeySilkObject( new LanguageSilkObjects("Enter",GetImage("ENTER_ICN")
                                                                                       ,GetImage("ENTER_ICN")
                                                                                       ,GetImage("ENTER_ICN")
                                                                                       ,GetImage("ENTER_ICN")
                                                                                       ,GetImage("ENTER_ICN"))

                                                               ,new LanguageSilkObjects("Enter"
                                                                                       ,new MouseButtonImageContents("MiniEnter")
                                                                                       ,new MouseButtonImageContents("MiniEnter")
                                                                                       ,new MouseButtonImageContents("MiniEnter")
                                                                                       ,new MouseButtonImageContents("MiniEnter")
                                                                                       ,new MouseButtonImageContents("MiniEnter"))
                                                            
                                                               ,macroEditSilk: new LanguageSilkObjects("Enter","ENTER","ENTER","ENTER","ENTER","ENTER")) }  //enter
              , { (STANDARD_KEY)0x29, new KeySilkObject( new LanguageSilkObjects("Esc","Esc","Esc","ECH","Esc","Esc")) } //esc
              , { (STANDARD_KEY)0x2A, new KeySilkObject( new LanguageSilkObjects(GetImage("KEYSILK_BACK_ICN")//backsap
                                                                                       ,GetImage("KEYSILK_BACK_ICN")
                                                                                       ,GetImage("KEYSILK_BACK_ICN")
                                                                                       ,GetImage("KEYSILK_BACK_ICN")
                                                                                       ,GetImage("KEYSILK_BACK_ICN")
                                                                                       ,GetImage("KEYSILK_BACK_ICN"))
                                                            
                                                               ,macroEditSilk: new LanguageSilkObjects("BACKSPACE","BACKSPACE","BACKSPACE","BACKSPACE","BACKSPACE","BACKSPACE")) }
              , { (STANDARD_KEY)0x2B, new KeySilkObject( new LanguageSilkObjects("Tab","Tab","Tab","Tab","Tab","Tab")) } //tab
              , { (STANDARD_KEY)0x2C, new KeySilkObject( new LanguageSilkObjects("Space","Space","Space","Space","Space","Space")//space

                                                                ,macroEditSilk: new LanguageSilkObjects("SPACE","SPACE","SPACE","SPACE","SPACE","SPACE")) } 
              , { (STANDARD_KEY)0x2D, new KeySilkObject( new LanguageSilkObjects("-","-","-",")","+","ß")) } //-
              , { (STANDARD_KEY)0x2E, new KeySilkObject( new LanguageSilkObjects("=","^","=","=","´","´")) } //=
              , { (STANDARD_KEY)0x30, new KeySilkObject( new LanguageSilkObjects("]","[","]","$","¨","+")) } //]
              , { (STANDARD_KEY)0x2F, new KeySilkObject( new LanguageSilkObjects("[","@","[","^","Å","Ü")) } //[
              , { (STANDARD_KEY)0x31, new KeySilkObject( new LanguageSilkObjects("\\","","","","","")) } //BackSlash
              , { (STANDARD_KEY)0x33, new KeySilkObject( new LanguageSilkObjects(";",";",";","M","Ö","Ö")) } //;
              , { (STANDARD_KEY)0x36, new KeySilkObject( new LanguageSilkObjects(",",",",",",";",",",",")) } //,
              , { (STANDARD_KEY)0x34, new KeySilkObject( new LanguageSilkObjects("'",":","'","ù","Ä","Ä")) } //'
              , { (STANDARD_KEY)0x37, new KeySilkObject( new LanguageSilkObjects(".",".",".",":",".",".")) } //.
              , { (STANDARD_KEY)0x38, new KeySilkObject( new LanguageSilkObjects("/","/","/","!","-","-")) } //    /
              , { (STANDARD_KEY)0x35, new KeySilkObject( new LanguageSilkObjects("`","E/J","`","²","§","^")) } //    `
              , { (STANDARD_KEY)0x39, new KeySilkObject( new LanguageSilkObjects("Caps\r\nLock","Caps\r\nLock","Caps\r\nLock","Ver","Caps\r\nLock","Caps\r\nLock")//caps lock
                                                                ,macroEditSilk: new LanguageSilkObjects("Caps","Caps","Caps","Ver","Caps","Caps")) } 
              , { (STANDARD_KEY)0x3A, new KeySilkObject( new LanguageSilkObjects("F1","F1","F1","F1","F1","F1")) } //f1
              , { (STANDARD_KEY)0x3B, new KeySilkObject( new LanguageSilkObjects("F2","F2","F2","F2","F2","F2")) } //f2
              , { (STANDARD_KEY)0x3C, new KeySilkObject( new LanguageSilkObjects("F3","F3","F3","F3","F3","F3")) } //f3
              , { (STANDARD_KEY)0x3D, new KeySilkObject( new LanguageSilkObjects("F4","F4","F4","F4","F4","F4")) } //f4
              , { (STANDARD_KEY)0x3E, new KeySilkObject( new LanguageSilkObjects("F5","F5","F5","F5","F5","F5")) } //f5
              , { (STANDARD_KEY)0x3F, new KeySilkObject( new LanguageSilkObjects("F6","F6","F6","F6","F6","F6")) } //f6
              , { (STANDARD_KEY)0x40, new KeySilkObject( new LanguageSilkObjects("F7","F7","F7","F7","F7","F7")) } //f7
              , { (STANDARD_KEY)0x41, new KeySilkObject( new LanguageSilkObjects("F8","F8","F8","F8","F8","F8")) } //f8
              , { (STANDARD_KEY)0x42, new KeySilkObject( new LanguageSilkObjects("F9","F9","F9","F9","F9","F9")) } //f9
              , { (STANDARD_KEY)0x43, new KeySilkObject( new LanguageSilkObjects("F10","F10","F10","F10","F10","F10")) } //f10
              , { (STANDARD_KEY)0x44, new KeySilkObject( new LanguageSilkObjects("F11","F11","F11","F11","F11","F11")) } //f11
              , { (STANDARD_KEY)0x45, new KeySilkObject( new LanguageSilkObjects("F12","F12","F12","F12","F12","F12")) } //f12
              , { (STANDARD_KEY)0x46, new KeySilkObject( new LanguageSilkObjects("Prt\r\nSc","Prt\r\nSc","Prt\r\nSc","Prt\r\nSc","Prt\r\nSc","Prt\r\nSc")) }//print screen
              , { (STANDARD_KEY)0x47, new KeySilkObject( new LanguageSilkObjects("Scroll\r\nLock","Scroll\r\nLock","Scroll\r\nLock","Scroll\r\nLock","Scroll\r\nLock","Scroll\r\nLock")) }//scroll lock
              , { (STANDARD_KEY)0x48, new KeySilkObject( new LanguageSilkObjects("Pause","Pause","Pause","Pause","Pause","Pause")) }//pause
              , { (STANDARD_KEY)0x49, new KeySilkObject( new LanguageSilkObjects("Ins","Ins","Ins","Ins","Ins","Ins")) } //insert
              , { (STANDARD_KEY)0x4A, new KeySilkObject( new LanguageSilkObjects("HM","HM","HM","HM","HM","HM")) } //Home
              , { (STANDARD_KEY)0x4B, new KeySilkObject( new LanguageSilkObjects("PU","PU","PU","PU","PU","PU")
                                                                ,new LanguageSilkObjects("PU","PU","PU","PU","PU","PU")) } //PageUp
              , { (STANDARD_KEY)0x4C, new KeySilkObject( new LanguageSilkObjects("Del","Del","Del","Del","Del","Del")) } //Delete
              , { (STANDARD_KEY)0x4D, new KeySilkObject( new LanguageSilkObjects("End","End","End","End","End","End")) } //End
              , { (STANDARD_KEY)0x4E, new KeySilkObject( new LanguageSilkObjects("PD","PD","PD","PD","PD","PD")
                                                                ,new LanguageSilkObjects("PD","PD","PD","PD","PD","PD")) } //PageDown
              , { (STANDARD_KEY)0x4F, new KeySilkObject( new LanguageSilkObjects(GetImage("KEYSILK_KEY_RIGHT")//right
                                                                                       ,GetImage("KEYSILK_KEY_RIGHT")
                                                                                       ,GetImage("KEYSILK_KEY_RIGHT")
                                                                                       ,GetImage("KEYSILK_KEY_RIGHT")
                                                                                       ,GetImage("KEYSILK_KEY_RIGHT")
                                                                                       ,GetImage("KEYSILK_KEY_RIGHT"))

                                                               ,macroEditSilk: new LanguageSilkObjects("R-ARROW","R-ARROW","R-ARROW","R-ARROW","R-ARROW","R-ARROW"))} 
              , { (STANDARD_KEY)0x50, new KeySilkObject( new LanguageSilkObjects(GetImage("KEYSILK_KEY_LEFT")//left
                                                                                       ,GetImage("KEYSILK_KEY_LEFT")
                                                                                       ,GetImage("KEYSILK_KEY_LEFT")
                                                                                       ,GetImage("KEYSILK_KEY_LEFT")
                                                                                       ,GetImage("KEYSILK_KEY_LEFT")
                                                                                       ,GetImage("KEYSILK_KEY_LEFT"))

                                                               ,macroEditSilk: new LanguageSilkObjects("L-ARROW","L-ARROW","L-ARROW","L-ARROW","L-ARROW","L-ARROW")) }
              , { (STANDARD_KEY)0x51, new KeySilkObject( new LanguageSilkObjects(GetImage("KEYSILK_KEY_DOWN")//down
                                                                                       ,GetImage("KEYSILK_KEY_DOWN")
                                                                                       ,GetImage("KEYSILK_KEY_DOWN")
                                                                                       ,GetImage("KEYSILK_KEY_DOWN")
                                                                                       ,GetImage("KEYSILK_KEY_DOWN")
                                                                                       ,GetImage("KEYSILK_KEY_DOWN"))

                                                               ,macroEditSilk: new LanguageSilkObjects("DN-ARROW","DN-ARROW","DN-ARROW","DN-ARROW","DN-ARROW","DN-ARROW")) }
              , { (STANDARD_KEY)0x52, new KeySilkObject( new LanguageSilkObjects(GetImage("KEYSILK_KEY_UP")//up
                                                                                       ,GetImage("KEYSILK_KEY_UP")
                                                                                       ,GetImage("KEYSILK_KEY_UP")
                                                                                       ,GetImage("KEYSILK_KEY_UP")
                                                                                       ,GetImage("KEYSILK_KEY_UP")
                                                                                       ,GetImage("KEYSILK_KEY_UP"))

                                                               ,macroEditSilk: new LanguageSilkObjects("UP-ARROW","UP-ARROW","UP-ARROW","UP-ARROW","UP-ARROW","UP-ARROW")) }

              , { (STANDARD_KEY)0x53, new KeySilkObject( new LanguageSilkObjects("Num\r\nLock","Num\r\nLock","Num\r\nLock","Num\r\nLock","Num\r\nLock","Num\r\nLock")) }//number Lock
              , { (STANDARD_KEY)0x54, new KeySilkObject( new LanguageSilkObjects("Num\r\n/","Num\r\n/","Num\r\n/","Num\r\n/","Num\r\n/","Num\r\n/")) } // / Num
              , { (STANDARD_KEY)0x55, new KeySilkObject( new LanguageSilkObjects("Num\r\n*","Num\r\n*","Num\r\n*","Num\r\n*","Num\r\n*","Num\r\n*")) } // * Num
              , { (STANDARD_KEY)0x56, new KeySilkObject( new LanguageSilkObjects("Num\r\n-","Num\r\n-","Num\r\n-","Num\r\n-","Num\r\n-","Num\r\n-")) } // - Num
              , { (STANDARD_KEY)0x57, new KeySilkObject( new LanguageSilkObjects("Num\r\n+","Num\r\n+","Num\r\n+","Num\r\n+","Num\r\n+","Num\r\n+")) } // + Num
              , { (STANDARD_KEY)0x58, new KeySilkObject( new LanguageSilkObjects("Num\r\nEnter","Num\r\nEnter","Num\r\nEnter","Num\r\nEnter","Num\r\nEnter","Num\r\nEnter")) }//Enter Num
              , { (STANDARD_KEY)0x59, new KeySilkObject( new LanguageSilkObjects("Num\r\n1","Num\r\n1","Num\r\n1","Num\r\n1","Num\r\n1","Num\r\n1")) } // 1 Num
              , { (STANDARD_KEY)0x5A, new KeySilkObject( new LanguageSilkObjects("Num\r\n2","Num\r\n2","Num\r\n2","Num\r\n2","Num\r\n2","Num\r\n2")) } // 2 Num
              , { (STANDARD_KEY)0x5B, new KeySilkObject( new LanguageSilkObjects("Num\r\n3","Num\r\n3","Num\r\n3","Num\r\n3","Num\r\n3","Num\r\n3")) } // 3 Num
              , { (STANDARD_KEY)0x5C, new KeySilkObject( new LanguageSilkObjects("Num\r\n4","Num\r\n4","Num\r\n4","Num\r\n4","Num\r\n4","Num\r\n4")) } // 4 Num
              , { (STANDARD_KEY)0x5D, new KeySilkObject( new LanguageSilkObjects("Num\r\n5","Num\r\n5","Num\r\n5","Num\r\n5","Num\r\n5","Num\r\n5")) } // 5 Num
              , { (STANDARD_KEY)0x5E, new KeySilkObject( new LanguageSilkObjects("Num\r\n6","Num\r\n6","Num\r\n6","Num\r\n6","Num\r\n6","Num\r\n6")) } // 6 Num
              , { (STANDARD_KEY)0x5F, new KeySilkObject( new LanguageSilkObjects("Num\r\n7","Num\r\n7","Num\r\n7","Num\r\n7","Num\r\n7","Num\r\n7")) } // 7 Num
              , { (STANDARD_KEY)0x60, new KeySilkObject( new LanguageSilkObjects("Num\r\n8","Num\r\n8","Num\r\n8","Num\r\n8","Num\r\n8","Num\r\n8")) } // 8 Num
              , { (STANDARD_KEY)0x61, new KeySilkObject( new LanguageSilkObjects("Num\r\n9","Num\r\n9","Num\r\n9","Num\r\n9","Num\r\n9","Num\r\n9")) } // 9 Num
              , { (STANDARD_KEY)0x62, new KeySilkObject( new LanguageSilkObjects("Num\r\n0","Num\r\n0","Num\r\n0","Num\r\n0","Num\r\n0","Num\r\n0")) } // 0 Num
              , { (STANDARD_KEY)0x63, new KeySilkObject( new LanguageSilkObjects("Num\r\n.","Num\r\n.","Num\r\n.","Num\r\n.","Num\r\n.","Num\r\n.")) } // . Num
              , { (STANDARD_KEY)0x65, new KeySilkObject( new LanguageSilkObjects("Menu","Menu","Menu","Menu","Menu","Menu")) } //ｱﾌﾟﾘｹｰｼｮﾝ
              , { (STANDARD_KEY)0x66, new KeySilkObject( new LanguageSilkObjects("Power","Power","Power","Power","Power","Power")) } //ｼｽﾃﾑｽﾘｰﾌﾟ
              , { (STANDARD_KEY)0x67, new KeySilkObject( new LanguageSilkObjects("Equal","Equal","Equal","Equal","Equal","Equal")) } //=(Num)
              , { (STANDARD_KEY)0x68, new KeySilkObject( new LanguageSilkObjects("F13","F13","F13","F13","F13","F13")) } //f13
              , { (STANDARD_KEY)0x69, new KeySilkObject( new LanguageSilkObjects("F14","F14","F14","F14","F14","F14")) } //f14
              , { (STANDARD_KEY)0x6A, new KeySilkObject( new LanguageSilkObjects("F15","F15","F15","F15","F15","F15")) } //f15
              , { (STANDARD_KEY)0x6B, new KeySilkObject( new LanguageSilkObjects("F16","F16","F16","F16","F16","F16")) } //f16
              , { (STANDARD_KEY)0x6C, new KeySilkObject( new LanguageSilkObjects("F17","F17","F17","F17","F17","F17")) } //f17
              , { (STANDARD_KEY)0x6D, new KeySilkObject( new LanguageSilkObjects("F18","F18","F18","F18","F18","F18")) } //f18
              , { (STANDARD_KEY)0x6E, new KeySilkObject( new LanguageSilkObjects("F19","F19","F19","F19","F19","F19")) } //f19
              , { (STANDARD_KEY)0x6F, new KeySilkObject( new LanguageSilkObjects("F20","F20","F20","F20","F20","F20")) } //f20
              , { (STANDARD_KEY)0x70, new KeySilkObject( new LanguageSilkObjects("F21","F21","F21","F21","F21","F21")) } //f21
              , { (STANDARD_KEY)0x71, new KeySilkObject( new LanguageSilkObjects("F22","F22","F22","F22","F22","F22")) } //f22
              , { (STANDARD_KEY)0x72, new KeySilkObject( new LanguageSilkObjects("F23","F23","F23","F23","F23","F23")) } //f23
              , { (STANDARD_KEY)0x73, new KeySilkObject( new LanguageSilkObjects("F24","F24","F24","F24","F24","F24")) } //f24
              , { (STANDARD_KEY)0xE0, new KeySilkObject( new LanguageSilkObjects("L\r\nCtrl","L\r\nCtrl","L\r\nCtrl","L\r\nCtrl","L\r\nCtrl","L\r\nStrg")) } //ctrl L
              , { (STANDARD_KEY)0xE1, new KeySilkObject( new LanguageSilkObjects("L\r\nShift","L\r\nShift","L\r\nShift","L\r\nMaj","L\r\nShift","L\r\nShift")) } //shift L
              , { (STANDARD_KEY)0xE2, new KeySilkObject( new LanguageSilkObjects("L\r\nAlt","L\r\nAlt","L\r\nAlt","L\r\nAlt","L\r\nAlt","L\r\nAlt")) } //alt L
              , { (STANDARD_KEY)0xE3, new KeySilkObject( new LanguageSilkObjects("Win","Win","Win","Win","Win","Win")) } //win L
              , { (STANDARD_KEY)0xE4, new KeySilkObject( new LanguageSilkObjects("R\r\nCtrl","R\r\nCtrl","R\r\nCtrl","R\r\nCtrl","R\r\nCtrl","R\r\nStrg")) } //ctrl R
              , { (STANDARD_KEY)0xE5, new KeySilkObject( new LanguageSilkObjects("R\r\nShift","R\r\nShift","R\r\nShift","R\r\nMaj","R\r\nShift","R\r\nShift")) } //shift R
              , { (STANDARD_KEY)0xE6, new KeySilkObject( new LanguageSilkObjects("R\r\nAlt","R\r\nAlt","R\r\nAlt","R\r\nAlt","R\r\nAlt","R\r\nAlt")) } //alt R
              , { (STANDARD_KEY)0xE7, new KeySilkObject( new LanguageSilkObjects("Win","Win","Win","Win","Win","Win")) } //win R
              , { (STANDARD_KEY)0x32, new KeySilkObject( new LanguageSilkObjects("\\","]","#","*","'","#")) } // #
              , { (STANDARD_KEY)0x64, new KeySilkObject( new LanguageSilkObjects("","","\\","<","<","<")) } //\ JISにはない
              , { (STANDARD_KEY)0x87, new KeySilkObject( new LanguageSilkObjects("","\\","","","","")) } // \
              , { (STANDARD_KEY)0x88, new KeySilkObject( new LanguageSilkObjects("","Kana","","","","")
                
                                                                ,new LanguageSilkObjects("","Ka\r\nna","","","","")) }
              , { (STANDARD_KEY)0x89, new KeySilkObject( new LanguageSilkObjects("","¥","","","","")) } // ¥
              , { (STANDARD_KEY)0x8A, new KeySilkObject( new LanguageSilkObjects("",GetImage("IME_ICN"),"","","","")
                                                                ,macroEditSilk: new LanguageSilkObjects("","HENKAN","","","","")) } // 変換
              , { (STANDARD_KEY)0x8B, new KeySilkObject( new LanguageSilkObjects("",GetImage("IME_OFF_ICN"),"","","","")
                                                                ,macroEditSilk: new LanguageSilkObjects("","MUHENKAN","","","","")) } // 無変換
        };

        /// <summary>
        /// Values are resource strings read once when the table is built, not re-read on each
        /// lookup.
        /// </summary>
        private static readonly Dictionary<MOUSE_BUTTON, object> KEYBOARD_MOUSE_BUTTON_SILK_OBJECTS = new()
        {
            { (MOUSE_BUTTON)0x01, StringResources.STR_MOUSE_BUTTON_L}
          , { (MOUSE_BUTTON)0x02, StringResources.STR_MOUSE_BUTTON_R}
          , { (MOUSE_BUTTON)0x04, StringResources.STR_MOUSE_BUTTON_SCLOLL}
          , { (MOUSE_BUTTON)0x08, StringResources.STR_MOUSE_BUTTON_4}
          , { (MOUSE_BUTTON)0x10, StringResources.STR_MOUSE_BUTTON_5}
        };

        /// <summary>
        /// Keys run from 1 to 5 in the KEYCODE_MOUSE numbering and reuse the MOUSE_BUTTON strings,
        /// so both code types show identical names.
        /// </summary>
        private static readonly Dictionary<KEYCODE_MOUSE, object> MOUSE_MOUSE_BUTTON_SILK_OBJECTS = new()
        {
            { (KEYCODE_MOUSE)0x0001, StringResources.STR_MOUSE_BUTTON_L}
          , { (KEYCODE_MOUSE)0x0002, StringResources.STR_MOUSE_BUTTON_R}
          , { (KEYCODE_MOUSE)0x0003, StringResources.STR_MOUSE_BUTTON_SCLOLL}
          , { (KEYCODE_MOUSE)0x0004, StringResources.STR_MOUSE_BUTTON_4}
          , { (KEYCODE_MOUSE)0x0005, StringResources.STR_MOUSE_BUTTON_5}
        };

        /// <summary>
        /// Media key labels for CONSUMER_KEY codes; each value is the resource string captured
        /// during type initialization.
        /// </summary>
        private static readonly Dictionary<CONSUMER_KEY, object> KEYBOARD_CONSUMER_KEY_SILK_OBJECTS = new()
        {
            { (CONSUMER_KEY)0xB0, StringResources.STR_KEY_ASSIGNMENT_MEDIA_PLAYPAUSE}
          , { (CONSUMER_KEY)0xB1, StringResources.STR_KEY_ASSIGNMENT_MEDIA_STOP}
          , { (CONSUMER_KEY)0xB2, StringResources.STR_KEY_ASSIGNMENT_MEDIA_PREV}
          , { (CONSUMER_KEY)0xB3, StringResources.STR_KEY_ASSIGNMENT_MEDIA_NEXT}
          , { (CONSUMER_KEY)0xB4, StringResources.STR_KEY_ASSIGNMENT_MEDIA_MUTE}
          , { (CONSUMER_KEY)0xB5, StringResources.STR_KEY_ASSIGNMENT_MEDIA_VOL_DOWN}
          , { (CONSUMER_KEY)0xB6, StringResources.STR_KEY_ASSIGNMENT_MEDIA_VOL_UP}
        };

        /// <summary>
        /// The shown number is one more than the code: (MACRO_KEY)0x03 stores
        /// string.Format(STR_MACRO_NUMBER, 4). Formatting happens once at type initialization, so
        /// the stored strings don't follow later changes to the resource values.
        /// </summary>
        private static readonly Dictionary<MACRO_KEY, object> MACRO_KEY_SILK_OBJECTS = new()
        {
            { (MACRO_KEY)0x00, string.Format(StringResources.STR_MACRO_NUMBER,1)}
          , { (MACRO_KEY)0x01, string.Format(StringResources.STR_MACRO_NUMBER,2)}
          , { (MACRO_KEY)0x02, string.Format(StringResources.STR_MACRO_NUMBER,3)}
          , { (MACRO_KEY)0x03, string.Format(StringResources.STR_MACRO_NUMBER,4)}
          , { (MACRO_KEY)0x04, string.Format(StringResources.STR_MACRO_NUMBER,5)}
          , { (MACRO_KEY)0x05, string.Format(StringResources.STR_MACRO_NUMBER,6)}
          , { (MACRO_KEY)0x06, string.Format(StringResources.STR_MACRO_NUMBER,7)}
          , { (MACRO_KEY)0x07, string.Format(StringResources.STR_MACRO_NUMBER,8)}
          , { (MACRO_KEY)0x08, string.Format(StringResources.STR_MACRO_NUMBER,9)}
          , { (MACRO_KEY)0x09, string.Format(StringResources.STR_MACRO_NUMBER,10)}
        };

        /// <summary>
        /// Special key rows are KeySilkObjects with one base set each; the two arrow rows use
        /// text-plus-bitmap tuples and are drawn by the Tuple&lt;string, BitmapImage&gt; case.
        /// </summary>
        private static readonly Dictionary<SPECIAL_KEY,KeySilkObject> SPECIAL_KEY_SILK_OBJECTS = new()
        {
            { (SPECIAL_KEY)0xA4 , new KeySilkObject( new LanguageSilkObjects("FN","FN","FN","FN","FN","FN"))}
          , { (SPECIAL_KEY)0xF0 , new KeySilkObject( new LanguageSilkObjects("Fn\r\nLock","Fn\r\nLock","Fn\r\nLock","Fn\r\nLock","Fn\r\nLock","Fn\r\nLock"))}
          , { (SPECIAL_KEY)0xF2 , new KeySilkObject( new LanguageSilkObjects("Fn+\r\nTab","Fn+\r\nTab","Fn+\r\nTab","Fn+\r\nTab","Fn+\r\nTab","Fn+\r\nTab"))}
          , { (SPECIAL_KEY)0xF5 , new KeySilkObject( new LanguageSilkObjects( Tuple.Create("Fn+",GetImage("KEYSILK_KEY_UP"))
                                                                                    , Tuple.Create("Fn+",GetImage("KEYSILK_KEY_UP"))
                                                                                    , Tuple.Create("Fn+",GetImage("KEYSILK_KEY_UP"))
                                                                                    , Tuple.Create("Fn+",GetImage("KEYSILK_KEY_UP"))
                                                                                    , Tuple.Create("Fn+",GetImage("KEYSILK_KEY_UP"))
                                                                                    , Tuple.Create("Fn+",GetImage("KEYSILK_KEY_UP"))))}
          , { (SPECIAL_KEY)0xF4 , new KeySilkObject( new LanguageSilkObjects( Tuple.Create("Fn+",GetImage("KEYSILK_KEY_DOWN"))
                                                                                    , Tuple.Create("Fn+",GetImage("KEYSILK_KEY_DOWN"))
                                                                                    , Tuple.Create("Fn+",GetImage("KEYSILK_KEY_DOWN"))
                                                                                    , Tuple.Create("Fn+",GetImage("KEYSILK_KEY_DOWN"))
                                                                                    , Tuple.Create("Fn+",GetImage("KEYSILK_KEY_DOWN"))
                                                                                    , Tuple.Create("Fn+",GetImage("KEYSILK_KEY_DOWN"))))}
        };

        /// <summary>
        /// Plain strings written directly through the public SetSilkObject with no language
        /// selection; an empty string gives a blank label but still returns true.
        /// </summary>
        private static readonly Dictionary<FUNCTION_KEY,object> FUNCTION_KEY_SILK_OBJECTS = new()
        {
            { (FUNCTION_KEY)0xF0 , ""}
          , { (FUNCTION_KEY)0x0F , "-"}
          , { (FUNCTION_KEY)0x00 , "?"}
        };

        /// <summary>
        /// Same media strings as the CONSUMER_KEY table, but keyed by KEYCODE_CONSUMER values,
        /// which use a different numbering.
        /// </summary>
        private static readonly Dictionary<KEYCODE_CONSUMER, object> MOUSE_CONSUMER_KEY_SILK_OBJECTS = new()
        {
            { (KEYCODE_CONSUMER)0x00CD, StringResources.STR_KEY_ASSIGNMENT_MEDIA_PLAYPAUSE}
          , { (KEYCODE_CONSUMER)0x00B7, StringResources.STR_KEY_ASSIGNMENT_MEDIA_STOP}
          , { (KEYCODE_CONSUMER)0x00B6, StringResources.STR_KEY_ASSIGNMENT_MEDIA_PREV}
          , { (KEYCODE_CONSUMER)0x00B5, StringResources.STR_KEY_ASSIGNMENT_MEDIA_NEXT}
          , { (KEYCODE_CONSUMER)0x00E2, StringResources.STR_KEY_ASSIGNMENT_MEDIA_MUTE}
          , { (KEYCODE_CONSUMER)0x00EA, StringResources.STR_KEY_ASSIGNMENT_MEDIA_VOL_DOWN}
          , { (KEYCODE_CONSUMER)0x00E9, StringResources.STR_KEY_ASSIGNMENT_MEDIA_VOL_UP}
        };

        /// <summary>
        /// Uses named enum members instead of numeric casts; every language shows the same text,
        /// apart from the context chosen by SilkType, which here always resolves to the base set.
        /// </summary>
        private static readonly Dictionary<KEYCODE_MODIFY, KeySilkObject> MOUSE_MODIFY_KEY_SILK_OBJECTS = new() 
        {
            { KEYCODE_MODIFY.L_SHIFT , new KeySilkObject( new LanguageSilkObjects("L\r\nShift","L\r\nShift","L\r\nShift","L\r\nShift","L\r\nShift","L\r\nShift"))} //shift L
          , { KEYCODE_MODIFY.R_SHIFT , new KeySilkObject( new LanguageSilkObjects("R\r\nShift","R\r\nShift","R\r\nShift","R\r\nShift","R\r\nShift","R\r\nShift"))} //shift R
          , { KEYCODE_MODIFY.L_CTRL  , new KeySilkObject( new LanguageSilkObjects("L\r\nCtrl","L\r\nCtrl","L\r\nCtrl","L\r\nCtrl","L\r\nCtrl","L\r\nCtrl"))} //ctrl L
          , { KEYCODE_MODIFY.R_CTRL  , new KeySilkObject( new LanguageSilkObjects("R\r\nCtrl","R\r\nCtrl","R\r\nCtrl","R\r\nCtrl","R\r\nCtrl","R\r\nCtrl"))} //ctrl R
          , { KEYCODE_MODIFY.L_WIN   , new KeySilkObject( new LanguageSilkObjects("Win","Win","Win","Win","Win","Win"))} //win L
          , { KEYCODE_MODIFY.R_WIN   , new KeySilkObject( new LanguageSilkObjects("Win","Win","Win","Win","Win","Win"))} //win R
          , { KEYCODE_MODIFY.L_ALT   , new KeySilkObject( new LanguageSilkObjects("L\r\nAlt ","L\r\nAlt ","L\r\nAlt ","L\r\nAlt ","L\r\nAlt ","L\r\nAlt "))} //alt L
          , { KEYCODE_MODIFY.R_ALT   , new KeySilkObject( new LanguageSilkObjects("R\r\nAlt ","R\r\nAlt ","R\r\nAlt ","R\r\nAlt ","R\r\nAlt ","R\r\nAlt "))} //alt R
        };

        /// <summary>
        /// Labels by physical key position, which can differ by language layout. A null slot marks
        /// a language where that position has no key and yields a blank key with false; tuples give
        /// multi-part labels, and the Enter position holds image contents for every language except
        /// US, which gets an overlay from LOCATION_IMAGE_CONTENTS_SILK_OBJECTS.
        /// </summary>
        private static readonly Dictionary<USB_KEY_LOCATION_TABLE, KeySilkObject> KEY_LOCATION_SILK_OBJECTS = new() 
        {
            { (USB_KEY_LOCATION_TABLE)(0x00), new KeySilkObject( new LanguageSilkObjects("Esc","Esc","Esc","ECH","Esc","Esc"))}//Esc
          , { (USB_KEY_LOCATION_TABLE)(0x01), new KeySilkObject( new LanguageSilkObjects("F1","F1","F1","F1","F1","F1"))}//f1
          , { (USB_KEY_LOCATION_TABLE)(0x02), new KeySilkObject( new LanguageSilkObjects("F2","F2","F2","F2","F2","F2"))}//f2
          , { (USB_KEY_LOCATION_TABLE)(0x03), new KeySilkObject( new LanguageSilkObjects("F3","F3","F3","F3","F3","F3"))}//f3
          , { (USB_KEY_LOCATION_TABLE)(0x04), new KeySilkObject( new LanguageSilkObjects("F4","F4","F4","F4","F4","F4"))}//f4
          , { (USB_KEY_LOCATION_TABLE)(0x05), new KeySilkObject( new LanguageSilkObjects("F5","F5","F5","F5","F5","F5"))}//f5
          , { (USB_KEY_LOCATION_TABLE)(0x06), new KeySilkObject( new LanguageSilkObjects("F6","F6","F6","F6","F6","F6"))}//f6
          , { (USB_KEY_LOCATION_TABLE)(0x07), new KeySilkObject( new LanguageSilkObjects("F7","F7","F7","F7","F7","F7"))}//f7
          , { (USB_KEY_LOCATION_TABLE)(0x08), new KeySilkObject( new LanguageSilkObjects("F8","F8","F8","F8","F8","F8"))}//f8
          , { (USB_KEY_LOCATION_TABLE)(0x09), new KeySilkObject( new LanguageSilkObjects("F9","F9","F9","F9","F9","F9"))}//f9
          , { (USB_KEY_LOCATION_TABLE)(0x0A), new KeySilkObject( new LanguageSilkObjects("F10","F10","F10","F10","F10","F10"))}//f10
          , { (USB_KEY_LOCATION_TABLE)(0x0B), new KeySilkObject( new LanguageSilkObjects("F11","F11","F11","F11","F11","F11"))}//f11
          , { (USB_KEY_LOCATION_TABLE)(0x0C), new KeySilkObject( new LanguageSilkObjects("F12","F12","F12","F12","F12","F12"))}//f12　
          , { (USB_KEY_LOCATION_TABLE)(0x57), new KeySilkObject( new LanguageSilkObjects(null,null,null,null,null,null))}//何もなし
          , { (USB_KEY_LOCATION_TABLE)(0x0F), new KeySilkObject( new LanguageSilkObjects(Tuple.Create("`","~",string.Empty),"E/J",Tuple.Create("` ¬","¦"),"²",Tuple.Create("§ ½","|"),"^ °")) }//半角/全角
          , { (USB_KEY_LOCATION_TABLE)(0x10), new KeySilkObject( new LanguageSilkObjects("1 !","1 !","1 !","& 1","1 !","1 !")) }//1
          , { (USB_KEY_LOCATION_TABLE)(0x11), new KeySilkObject( new LanguageSilkObjects("2 @","2 \"","2 \"",Tuple.Create("é 2","~"),Tuple.Create("2 \"","@"),Tuple.Create("2 \"","²"))) }//2
          , { (USB_KEY_LOCATION_TABLE)(0x12), new KeySilkObject( new LanguageSilkObjects("3 #","3 #","3 £",Tuple.Create("\" 3","#"),Tuple.Create("3 #","£"),Tuple.Create("3 §","³"))) }//3
          , { (USB_KEY_LOCATION_TABLE)(0x13), new KeySilkObject( new LanguageSilkObjects("4 $","4 $",Tuple.Create("4 $","€"),Tuple.Create("' 4","{"),Tuple.Create("4 ¤","$"),"4 $")) }//4
          , { (USB_KEY_LOCATION_TABLE)(0x14), new KeySilkObject( new LanguageSilkObjects("5 %","5 %","5 %",Tuple.Create("( 5","["),"5 %","5 %")) }//5
          , { (USB_KEY_LOCATION_TABLE)(0x15), new KeySilkObject( new LanguageSilkObjects("6 ^","6 &","6 ^",Tuple.Create("- 6","|"),"6 &","6 &")) }//6
          , { (USB_KEY_LOCATION_TABLE)(0x16), new KeySilkObject( new LanguageSilkObjects("7 &","7 '","7 &",Tuple.Create("è 7","`"),Tuple.Create("7 /","{"),Tuple.Create("7 /","{"))) }//7
          , { (USB_KEY_LOCATION_TABLE)(0x17), new KeySilkObject( new LanguageSilkObjects("8 *","8 (","8 *",Tuple.Create("_ 8","\\"),Tuple.Create("8 (","["),Tuple.Create("8 (","["))) }//8
          , { (USB_KEY_LOCATION_TABLE)(0x18), new KeySilkObject( new LanguageSilkObjects("9 (","9 )","9 (",Tuple.Create("ç 9","^"),Tuple.Create("9 )","]"),Tuple.Create("9 )","]"))) }//9
          , { (USB_KEY_LOCATION_TABLE)(0x19), new KeySilkObject( new LanguageSilkObjects("0 )","0","0 )",Tuple.Create("à 0","@"),Tuple.Create("0 =","}"),Tuple.Create("0 =","}"))) }//0
          , { (USB_KEY_LOCATION_TABLE)(0x1A), new KeySilkObject( new LanguageSilkObjects("- _","- =","- _",Tuple.Create(") °","]"),Tuple.Create("+ ?","\\"),Tuple.Create("ß ?","\\"))) }//-
          , { (USB_KEY_LOCATION_TABLE)(0x1B), new KeySilkObject( new LanguageSilkObjects("= +","^ ~","= +",Tuple.Create("= +","}"),Tuple.Create("´ `","\\ |"),"´ `")) }//＾
          , { (USB_KEY_LOCATION_TABLE)(0x0D), new KeySilkObject( new LanguageSilkObjects(null,"¥ |",null,null,null,null))}//￥
          , { (USB_KEY_LOCATION_TABLE)(0x1C), new KeySilkObject( new LanguageSilkObjects(GetImage("KEYSILK_BACK_ICN")//バックスペース
                                                                                   ,GetImage("KEYSILK_BACK_ICN")
                                                                                   ,GetImage("KEYSILK_BACK_ICN")
                                                                                   ,GetImage("KEYSILK_BACK_ICN")
                                                                                   ,GetImage("KEYSILK_BACK_ICN")
                                                                                   ,GetImage("KEYSILK_BACK_ICN"))) }
          , { (USB_KEY_LOCATION_TABLE)(0x1D), new KeySilkObject( new LanguageSilkObjects("Del","Del","Del","Del","Del","Del")) } //Delete
          , { (USB_KEY_LOCATION_TABLE)(0x20), new KeySilkObject(new LanguageSilkObjects("Tab","Tab","Tab","Tab","Tab","Tab")) } //Tab
          , { (USB_KEY_LOCATION_TABLE)(0x21), new KeySilkObject(new LanguageSilkObjects("Q","Q","Q","A","Q",Tuple.Create("Q","@"))) }//Q
          , { (USB_KEY_LOCATION_TABLE)(0x22), new KeySilkObject(new LanguageSilkObjects("W","W","W","Z","W","W")) }//W
          , { (USB_KEY_LOCATION_TABLE)(0x23), new KeySilkObject(new LanguageSilkObjects("E","E","E",Tuple.Create("E","€"),Tuple.Create("E","€"),Tuple.Create("E","€"))) }//E          
          , { (USB_KEY_LOCATION_TABLE)(0x24), new KeySilkObject(new LanguageSilkObjects("R","R","R","R","R","R")) }//R          
          , { (USB_KEY_LOCATION_TABLE)(0x25), new KeySilkObject(new LanguageSilkObjects("T","T","T","T","T","T")) }//T          
          , { (USB_KEY_LOCATION_TABLE)(0x26), new KeySilkObject(new LanguageSilkObjects("Y","Y","Y","Y","Y","Z")) }//Y          
          , { (USB_KEY_LOCATION_TABLE)(0x27), new KeySilkObject(new LanguageSilkObjects("U","U","U","U","U","U")) }//U          
          , { (USB_KEY_LOCATION_TABLE)(0x28), new KeySilkObject(new LanguageSilkObjects("I","I","I","I","I","I")) }//I
          , { (USB_KEY_LOCATION_TABLE)(0x29), new KeySilkObject(new LanguageSilkObjects("O","O","O","O","O","O")) }//O
          , { (USB_KEY_LOCATION_TABLE)(0x2A), new KeySilkObject(new LanguageSilkObjects("P","P","P","P","P","P")) }//P
          , { (USB_KEY_LOCATION_TABLE)(0x2B), new KeySilkObject(new LanguageSilkObjects("[ {","@ `","[ {",Tuple.Create("^ ",@" ¨",string.Empty),"Å","Ü")) }// [
          , { (USB_KEY_LOCATION_TABLE)(0x2C), new KeySilkObject(new LanguageSilkObjects("] }","[ {","] }",Tuple.Create("$ ￡","¤"),Tuple.Create("¨ ","^","~"),Tuple.Create("+ "," *","~"))) }// ]
          , { (USB_KEY_LOCATION_TABLE)(0x2D), new KeySilkObject(new LanguageSilkObjects("\\ |",null,null,null,null,null)) } //　＼
          , { (USB_KEY_LOCATION_TABLE)(0x2E), new KeySilkObject(new LanguageSilkObjects("Ins","Ins","Ins","Ins","Ins","Ins")) }//Insert
          , { (USB_KEY_LOCATION_TABLE)(0x31), new KeySilkObject(new LanguageSilkObjects("Caps","Caps","Caps","Ver","Caps","Caps")) }//大文字キー
          , { (USB_KEY_LOCATION_TABLE)(0x32), new KeySilkObject(new LanguageSilkObjects("A","A","A","Q","A","A")) }//A
          , { (USB_KEY_LOCATION_TABLE)(0x33), new KeySilkObject(new LanguageSilkObjects("S","S","S","S","S","S")) }//S
          , { (USB_KEY_LOCATION_TABLE)(0x34), new KeySilkObject(new LanguageSilkObjects("D","D","D","D","D","D")) }//D
          , { (USB_KEY_LOCATION_TABLE)(0x35), new KeySilkObject(new LanguageSilkObjects("F","F","F","F","F","F")) }//F
          , { (USB_KEY_LOCATION_TABLE)(0x36), new KeySilkObject(new LanguageSilkObjects("G","G","G","G","G","G")) }//G
          , { (USB_KEY_LOCATION_TABLE)(0x37), new KeySilkObject(new LanguageSilkObjects("H","H","H","H","H","H")) }//H
          , { (USB_KEY_LOCATION_TABLE)(0x38), new KeySilkObject(new LanguageSilkObjects("J","J","J","J","J","J")) }//J
          , { (USB_KEY_LOCATION_TABLE)(0x39), new KeySilkObject(new LanguageSilkObjects("K","K","K","K","K","K")) }//K
          , { (USB_KEY_LOCATION_TABLE)(0x3A), new KeySilkObject(new LanguageSilkObjects("L","L","L","L","L","L")) }//L
          , { (USB_KEY_LOCATION_TABLE)(0x3B), new KeySilkObject(new LanguageSilkObjects("; :","; +","; :","M",Tuple.Create("Ö","Ø Æ"),"Ö")) }//＋
          , { (USB_KEY_LOCATION_TABLE)(0x3C), new KeySilkObject(new LanguageSilkObjects(@"' """,": *","' @","ù %",Tuple.Create("Ä","Æ Ø"),"Ä")) }//：                    
          , { (USB_KEY_LOCATION_TABLE)(0x59), new KeySilkObject(new LanguageSilkObjects(null,"] }","# ~",Tuple.Create("* "," µ",string.Empty),"' *","# '")) }//
          , { (USB_KEY_LOCATION_TABLE)(0x3D), new KeySilkObject(new LanguageSilkObjects("Enter"
                                                                                  ,new MouseButtonImageContents("Enter")
                                                                                  ,new MouseButtonImageContents("Enter")
                                                                                  ,new MouseButtonImageContents("Enter")
                                                                                  ,new MouseButtonImageContents("Enter")
                                                                                  ,new MouseButtonImageContents("Enter"))) }
          , { (USB_KEY_LOCATION_TABLE)(0x1E), new KeySilkObject(new LanguageSilkObjects("PU","PU","PU","PU","PU","PU")) } // Page UP
          , { (USB_KEY_LOCATION_TABLE)(0x3E), new KeySilkObject(new LanguageSilkObjects("Shift","Shift","Shift","Maj","Shift","Shift")) }
          , { (USB_KEY_LOCATION_TABLE)(0x5A), new KeySilkObject(new LanguageSilkObjects(null,null,"\\ |","< >",Tuple.Create("< >","| \\"),Tuple.Create("< >","|"))) }//
          , { (USB_KEY_LOCATION_TABLE)(0x3F), new KeySilkObject(new LanguageSilkObjects("Z","Z","Z","W","Z","Y")) }//Z
          , { (USB_KEY_LOCATION_TABLE)(0x40), new KeySilkObject(new LanguageSilkObjects("X","X","X","X","X","X")) } //X
          , { (USB_KEY_LOCATION_TABLE)(0x41), new KeySilkObject(new LanguageSilkObjects("C","C","C","C","C","C")) } //C
          , { (USB_KEY_LOCATION_TABLE)(0x42), new KeySilkObject(new LanguageSilkObjects("V","V","V","V","V","V")) } //V
          , { (USB_KEY_LOCATION_TABLE)(0x43), new KeySilkObject(new LanguageSilkObjects("B","B","B","B","B","B")) } //B
          , { (USB_KEY_LOCATION_TABLE)(0x44), new KeySilkObject(new LanguageSilkObjects("N","N","N","N","N","N")) } //N
          , { (USB_KEY_LOCATION_TABLE)(0x45), new KeySilkObject(new LanguageSilkObjects("M","M","M",", ?",Tuple.Create("M","µ"),Tuple.Create("M","µ"))) } //M
          , { (USB_KEY_LOCATION_TABLE)(0x46), new KeySilkObject(new LanguageSilkObjects(", <",", <",", <","; .",", ;",", ;")) } //<
          , { (USB_KEY_LOCATION_TABLE)(0x47), new KeySilkObject(new LanguageSilkObjects(". >",". >",". >",": /",". :",". :")) } //>
          , { (USB_KEY_LOCATION_TABLE)(0x48), new KeySilkObject(new LanguageSilkObjects("/ ?","/ ?","/ ?","! §","- _","- _")) } //?
          , { (USB_KEY_LOCATION_TABLE)(0x4F), new KeySilkObject(new LanguageSilkObjects(null,@"\ _",null,null,null,null)) } //＼
          , { (USB_KEY_LOCATION_TABLE)(0x49), new KeySilkObject(new LanguageSilkObjects("Shift","Shift","Shift","Maj","Shift","Shift")) }// Left Shift
          , { (USB_KEY_LOCATION_TABLE)(0x4A), new KeySilkObject(new LanguageSilkObjects(GetImage("KEYSILK_KEY_UP")//上
                                                                                  ,GetImage("KEYSILK_KEY_UP")
                                                                                  ,GetImage("KEYSILK_KEY_UP")
                                                                                  ,GetImage("KEYSILK_KEY_UP")
                                                                                  ,GetImage("KEYSILK_KEY_UP")
                                                                                  ,GetImage("KEYSILK_KEY_UP"))) }
          , { (USB_KEY_LOCATION_TABLE)(0x2F), new KeySilkObject(new LanguageSilkObjects("PD","PD","PD","PD","PD","PD")) } // Page Down
          , { (USB_KEY_LOCATION_TABLE)(0x4B), new KeySilkObject(new LanguageSilkObjects("Ctrl","Ctrl","Ctrl","Ctrl","Ctrl","Strg")) } //ctrl
          , { (USB_KEY_LOCATION_TABLE)(0x4C), new KeySilkObject(new LanguageSilkObjects("Win","Win","Win","Win","Win","Win")) } //Win
          , { (USB_KEY_LOCATION_TABLE)(0x4D), new KeySilkObject(new LanguageSilkObjects("Alt","Alt","Alt","Alt","Alt","Alt")) } //Alt.L
          , { (USB_KEY_LOCATION_TABLE)(0x0E), new KeySilkObject(new LanguageSilkObjects(null,GetImage("IME_OFF_ICN"),null,null,null,null)) } //変換
          , { (USB_KEY_LOCATION_TABLE)(0x4E), new KeySilkObject(new LanguageSilkObjects(GetImage("KEYSILK_KEY_SPACE")//スペースバー
                                                                                 ,GetImage("KEYSILK_KEY_SPACE")
                                                                                 ,GetImage("KEYSILK_KEY_SPACE")
                                                                                 ,GetImage("KEYSILK_KEY_SPACE")
                                                                                 ,GetImage("KEYSILK_KEY_SPACE")
                                                                                 ,GetImage("KEYSILK_KEY_SPACE"))) }
          , { (USB_KEY_LOCATION_TABLE)(0x1F), new KeySilkObject(new LanguageSilkObjects(null,GetImage("IME_ICN"),null,null,null,null)) } //無変換
          , { (USB_KEY_LOCATION_TABLE)(0x30), new KeySilkObject(new LanguageSilkObjects(null,"Kana",null,null,null,null)) } //カタカナ・ひらがな
          , { (USB_KEY_LOCATION_TABLE)(0x50), new KeySilkObject(new LanguageSilkObjects("Alt","Alt","Alt","Alt","Alt","Alt")) } //alt R
          , { (USB_KEY_LOCATION_TABLE)(0x51), new KeySilkObject(new LanguageSilkObjects("Fn","Fn","Fn","Fn","Fn","Fn")) } //Fn
          , { (USB_KEY_LOCATION_TABLE)(0x52), new KeySilkObject(new LanguageSilkObjects("Ctrl","Ctrl","Ctrl","Ctrl","Ctrl","Strg")) } //ctrl R
          , { (USB_KEY_LOCATION_TABLE)(0x53), new KeySilkObject(new LanguageSilkObjects(GetImage("KEYSILK_KEY_LEFT")//左
                                                                                  ,GetImage("KEYSILK_KEY_LEFT")
                                                                                  ,GetImage("KEYSILK_KEY_LEFT")
                                                                                  ,GetImage("KEYSILK_KEY_LEFT")
                                                                                  ,GetImage("KEYSILK_KEY_LEFT")
                                                                                  ,GetImage("KEYSILK_KEY_LEFT"))) }
          , { (USB_KEY_LOCATION_TABLE)(0x54), new KeySilkObject(new LanguageSilkObjects(GetImage("KEYSILK_KEY_DOWN")//下
                                                                                  ,GetImage("KEYSILK_KEY_DOWN")
                                                                                  ,GetImage("KEYSILK_KEY_DOWN")
                                                                                  ,GetImage("KEYSILK_KEY_DOWN")
                                                                                  ,GetImage("KEYSILK_KEY_DOWN")
                                                                                  ,GetImage("KEYSILK_KEY_DOWN"))) }
          , { (USB_KEY_LOCATION_TABLE)(0x55), new KeySilkObject(new LanguageSilkObjects(GetImage("KEYSILK_KEY_RIGHT")//右
                                                                                  ,GetImage("KEYSILK_KEY_RIGHT")
                                                                                  ,GetImage("KEYSILK_KEY_RIGHT")
                                                                                  ,GetImage("KEYSILK_KEY_RIGHT")
                                                                                  ,GetImage("KEYSILK_KEY_RIGHT")
                                                                                  ,GetImage("KEYSILK_KEY_RIGHT"))) }
        };

         /// <summary>
         /// Mouse button positions 1 to 5 map to circled-digit strings written directly, the same
         /// for every language.
         /// </summary>
         private static readonly Dictionary<BUTTONS, object> MOUSE_LOCATION_SILK_OBJECTS = new() 
        {
            { (BUTTONS)1, "❶"}
          , { (BUTTONS)2, "❷"}
          , { (BUTTONS)3, "❸"}
          , { (BUTTONS)4, "❹"}
          , { (BUTTONS)5, "❺"}
        };
        
        /// <summary>
        /// Overlay images consulted only by SetLocationImageObject for position codes; a position
        /// missing here leaves its image contents drawn without an overlay.
        /// </summary>
        private static readonly Dictionary<USB_KEY_LOCATION_TABLE, object> LOCATION_IMAGE_CONTENTS_SILK_OBJECTS = new()
        {
            { (USB_KEY_LOCATION_TABLE)(0x3D) , GetImage("ENTER_ICN")}
        };

        /// <summary>
        /// Keyed by Enum rather than STANDARD_KEY, but SetLocationImageObject queries it only with
        /// STANDARD_KEY values, so a key of any other enum type added here would never be found.
        /// </summary>
        private static readonly Dictionary<Enum, object> KEYCODE_IMAGE_CONTENTS_SILK_OBJECTS = new() 
        {
            { STANDARD_KEY.ENTER,GetImage("ENTER_ICN") }
        };

        /// <summary>
        /// Builds a WPF pack URI for a PNG under the application's Resources folder; "ENTER_ICN"
        /// becomes Resources/ENTER_ICN.png. A name without a matching resource fails when the image
        /// loads, which happens during type initialization when called from the tables.
        /// </summary>
        private static BitmapImage GetImage(string resourceFileName)
        {
            var wpfUri = "pack://application:,,,/Resources/" + resourceFileName + ".png";
            var uri = new Uri(wpfUri);
            // Each call creates a separate BitmapImage, so a table row naming the same icon six
            // times holds six independent instances.
            return GetImage(uri);
        }

        /// <summary>
        /// Loads a bitmap synchronously and returns it frozen, ready to be shared through the
        /// static tables.
        /// </summary>
        public static BitmapImage GetImage(Uri uri)
        {
            var bitmapImage = new BitmapImage();
            // Properties take effect only between BeginInit and EndInit; BitmapImage doesn't allow
            // them to be changed after initialization.
            bitmapImage.BeginInit();
            bitmapImage.UriSource = uri;
            // OnLoad decodes the whole image during EndInit, so loading errors appear here instead
            // of at first render.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            // Skips any image already cached for the same URI and decodes the file again.
            bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bitmapImage.EndInit();
            // A frozen bitmap is read-only and can be used from any thread, which matters because
            // the static tables are built on whichever thread first touches the class.
            bitmapImage.Freeze();

            return bitmapImage;
        }
    }
}
