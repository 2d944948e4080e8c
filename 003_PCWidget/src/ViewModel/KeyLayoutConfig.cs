/*
 * Builds keyboard key layout entries and a typed collection that holds them. KeyboardLayoutInfo
 * extends the base layout with a location number, order, placement, layer and a KeyAssignItem that
 * wraps the entry itself. It also sorts its key code enum into a USER_KEY_TYPE category.
 * KeyboardLayouts keeps entries in insertion order and stamps each keyboard entry with the
 * collection's layer as it is added. Its Get looks entries up by an enum value whose runtime type
 * decides whether the location number or the key code is compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using PCWidget.Communication;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;

namespace PCWidget.ViewModel
{

    public class KeyboardLayoutInfo : KeyLayoutInfo
    {
        private readonly KEY_LIST_FUNCTION_TYPE _functionType;

        /// <summary>
        /// Placeholder entry with STANDARD_KEY.RELEASE as its code, one empty label, both devices
        /// and location 0. Placement and SetItem stay null, Order is 0, and UserKeyType keeps its
        /// default value.
        /// </summary>
        public KeyboardLayoutInfo()
            : base(STANDARD_KEY.RELEASE, new List<KeyLabelInfo>() { new KeyLabelInfo(String.Empty) },
                View.KeybindDeviceType.Keyboard | View.KeybindDeviceType.Mouse)
                
        {
            LocationNo = 0;
            _functionType = KEY_LIST_FUNCTION_TYPE.INHERITANCE;
        }

        public KeyboardLayoutInfo(Enum keyCode, int order, IEnumerable<KeyLabelInfo> labels, KEYSIZE keysize,
            Placement placement = null,
            KEYSIZE assignKeySize = KEYSIZE.KEY_E28,
            USB_KEY_LOCATION_TABLE locationNo = USB_KEY_LOCATION_TABLE.VOLUME_UP,
            KEYBOARD_LAYER userkeytype = KEYBOARD_LAYER.STANDARD,
            KeybindDeviceType targetDevice = View.KeybindDeviceType.Keyboard | View.KeybindDeviceType.Mouse,
            KEY_LIST_FUNCTION_TYPE functionType = KEY_LIST_FUNCTION_TYPE.INHERITANCE,
            Orientation keyLabelOrientation =Orientation.Horizontal)
            : base(keyCode, labels, targetDevice, keysize, assignKeySize, keyLabelOrientation)
        {
            // Placement may be null here, unlike the other constructor, which always creates an
            // EDIT placement.
            Placement = placement;
            // Convert.ToByte throws OverflowException if the location enum's numeric value is
            // above 255.
            LocationNo = Convert.ToByte(locationNo);
            // Throws ArgumentException for a key enum type that GetKeyCode does not recognise,
            // before SetItem is created.
            UserKeyType = GetKeyCode(keyCode);
            Order = order;
            TargetLayer = userkeytype;
            _functionType = functionType;
            // The assign item receives this instance with all of the fields above already set.
            SetItem = new KeyAssignItem(new KeyboardKeyItem(this, false, false), KeyboardAssign.ASSIGN_TYPE.KEY);
        }

        /// <summary>
        /// Edit-view variant: Order is -1, Placement is a new EDIT placement with the default
        /// spacer of 4.0, and the assign key size equals keysize.
        /// </summary>
        public KeyboardLayoutInfo(Enum key,
            IEnumerable<KeyLabelInfo> keyLabels,
            KEYSIZE keysize,
            KEYBOARD_LAYER layer = KEYBOARD_LAYER.STANDARD,
            USB_KEY_LOCATION_TABLE locationNo = USB_KEY_LOCATION_TABLE.VOLUME_UP,
            KeybindDeviceType keybindDeviceType = View.KeybindDeviceType.Keyboard | View.KeybindDeviceType.Mouse,
            KEY_LIST_FUNCTION_TYPE functionType = KEY_LIST_FUNCTION_TYPE.INHERITANCE,
            Orientation keyLabelOrientation = Orientation.Horizontal) 
            : base(key, keyLabels, keybindDeviceType, keysize, keysize, keyLabelOrientation)
        {
            LocationNo = Convert.ToByte(locationNo);
            UserKeyType = GetKeyCode(key);
            Order = -1;
            Placement = new Placement(PlacementType.EDIT);
            AssignKeySize = keysize;
            TargetLayer = layer;
            SetItem = new KeyAssignItem(new KeyboardKeyItem(this, false, false), KeyboardAssign.ASSIGN_TYPE.KEY);
            _functionType = functionType;
        }

        /// <summary>
        /// ロケーションナンバー
        /// </summary>
        public byte LocationNo { get; set; }

        /// <summary>
        /// Reads the stored byte back as the location enum; ToString uses it to pick out the volume
        /// entries.
        /// </summary>
        public USB_KEY_LOCATION_TABLE UsbKeyLocation => (USB_KEY_LOCATION_TABLE)LocationNo;

        public int Order { get; set; }

        /// <summary>
        /// 配置調整用パラメータ
        /// </summary>
        public Placement Placement { get; set; }
        public USER_KEY_TYPE UserKeyType { get; set; }

        public KEYBOARD_LAYER TargetLayer { get; set; }

        public AssignItem SetItem { get; set; }

        public KEY_LIST_FUNCTION_TYPE FunctionType => _functionType;

        /// <summary>
        /// Maps the runtime enum type of a key to its category. Standard keys and KEYCODE_MODIFY
        /// values both count as STANDARD_KEY, and keyboard media selections count as consumer keys
        /// along with CONSUMER_KEY. For example, a KEYCODE_MODIFY value yields STANDARD_KEY, while
        /// a BUTTONS value reaches the final branch and throws.
        /// </summary>
        private static USER_KEY_TYPE GetKeyCode(Enum target)
        {
            USER_KEY_TYPE result;
            if ((target is STANDARD_KEY))
                result = USER_KEY_TYPE.STANDARD_KEY;
            else if (target is SPECIAL_KEY)
                result = USER_KEY_TYPE.SPECIAL_KEY;
            else if (target is KeyboardAssign.MEDIA_SELECT_TYPE || target is CONSUMER_KEY)
                result = USER_KEY_TYPE.CONSUMER_KEY;
            else if (target is KeyboardAssign.MOUSE_SELECT_TYPE)
                result = USER_KEY_TYPE.MOUSE_BUTTON;
            else if (target is MACRO_KEY)
                result = USER_KEY_TYPE.MACRO_KEY;
            else if (target is KEYCODE_MODIFY)
                result = USER_KEY_TYPE.STANDARD_KEY;
            else
                throw new ArgumentException("keyの型想定外 ->" + target.GetType().Name);
            return result;
        }

        /// <summary>
        /// The three volume locations share one localized label; any other entry falls back to its
        /// joined key labels.
        /// </summary>
        public override string ToString()
        {
            var device = UsbKeyLocation;
            switch (device)
            {
                case USB_KEY_LOCATION_TABLE.VOLUME_DOWN:
                case USB_KEY_LOCATION_TABLE.MUTE:
                case USB_KEY_LOCATION_TABLE.VOLUME_UP:
                    return StringResources.STR_VOLUME_DIAL_SETTINGS;
                default:
                    return base.ToString();
            }
        }
    }

    /// <summary>
    /// T is the entry type stored; U is the enum type that Get accepts as a lookup key.
    /// </summary>
    public class KeyboardLayouts<T, U> : IEnumerable<T>
        where T : KeyLayoutInfo where U : Enum
    {
        private readonly List<T> _layouts;
        private readonly KEYBOARD_LAYER _targetLayer;
        
        private readonly KEY_LIST_FUNCTION_TYPE _functionType;

        /// <summary>
        /// The layer and function type keep their default (zero) values here.
        /// </summary>
        public KeyboardLayouts()
        {
            _layouts = new List<T>();
        }

        public KeyboardLayouts(KEYBOARD_LAYER targetLayer = KEYBOARD_LAYER.STANDARD,
            KEY_LIST_FUNCTION_TYPE functionType = KEY_LIST_FUNCTION_TYPE.STANDARD)
        {
            _layouts = new List<T>();
            this._targetLayer = targetLayer;
            this._functionType = functionType;
            
            
        }

        public KEY_LIST_FUNCTION_TYPE FunctionType => _functionType;
        
        /// <summary>
        /// Keyboard entries take this collection's layer, overwriting the one they were built with;
        /// other entry types are stored unchanged. Duplicates are not checked.
        /// </summary>
        public void Add(T item)
        {
            if (item is KeyboardLayoutInfo keyboardItem)
            {
                keyboardItem.TargetLayer = this._targetLayer;
            }

            _layouts.Add(item);
        }

        /// <summary>
        /// Yields directly from the list, so adding items during enumeration makes the List
        /// enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            foreach (var layout in _layouts)
            {
                yield return layout;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Dispatches first on T and then on the runtime type of keyCode. For keyboard entries, a
        /// location enum is matched against LocationNo. Standard, special and modifier keys are
        /// matched against KeyCode, so the first entry with that number wins whatever enum it came
        /// from. A mouse collection accepts only BUTTONS. Returns null when nothing matches.
        /// </summary>
        internal T Get(U keyCode)
        {
            if (typeof(T) == typeof(KeyboardLayoutInfo))
            {
                if (keyCode is USB_KEY_LOCATION_TABLE table)
                {
                    // Entries that are not KeyboardLayoutInfo give null here and never match.
                    return _layouts.FirstOrDefault(i => (i as KeyboardLayoutInfo)?.LocationNo == Convert.ToByte(keyCode));

                }
                else if (keyCode is STANDARD_KEY sKeyCode)
                {
                    return _layouts.FirstOrDefault(i => i.KeyCode == Convert.ToByte(keyCode));
                }
                else if (keyCode is SPECIAL_KEY)
                {
                    return _layouts.FirstOrDefault(i => i.KeyCode == Convert.ToByte(keyCode));
                }
                else if (keyCode is KEYCODE_MODIFY)
                {
                    return _layouts.FirstOrDefault(i => i.KeyCode == Convert.ToByte(keyCode));
                }
                else
                {
                    throw new ArgumentException(keyCode.GetType().Name);
                }
            }
            else if (typeof(T) == typeof(MouseLayoutInfo))
            {
                if (keyCode is BUTTONS mouseCode)
                {
                    return _layouts.FirstOrDefault(i => (i as MouseLayoutInfo)?.KeyCode == Convert.ToByte(keyCode));
                }
            }

            // Reached for any T other than the two layout types, and for a mouse collection given
            // a value that is not BUTTONS.
            throw new ArgumentException(keyCode.GetType().Name);
        }
    }
}
