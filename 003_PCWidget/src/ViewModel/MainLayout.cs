using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.View;
using static PCWidget.View.KeyboardAssign;

namespace PCWidget.ViewModel
{
    public partial class MainLayout
    {
        /// <summary>
        /// Layer is set only by the two-argument constructor. The parameterless constructor leaves
        /// it at the enum's default value, because a readonly field can be assigned only in a
        /// constructor.
        /// </summary>
        protected readonly KEYBOARD_LAYER Layer;
        /// <summary>
        /// All six layout fields are readonly, so each is assigned at most once, in the
        /// constructor, and never replaced afterwards. Which of them end up non-null depends on the
        /// device type passed to the constructor.
        /// </summary>
        readonly KeyboardLayouts<KeyboardLayoutInfo, Enum> _assigBasicCharacterLayout;
        readonly KeyboardLayouts<KeyboardLayoutInfo, Enum> _assignSymbolLayout;
        readonly KeyboardLayouts<KeyboardLayoutInfo, Enum> _assignShortcutLayout;
        /// <summary>
        /// The function layout is built for every device type, like the basic-character and symbol
        /// layouts. The shortcut, key and irregular layouts below depend on the device type.
        /// </summary>
        readonly KeyboardLayouts<KeyboardLayoutInfo, Enum> _assignFunctionLayout;
        readonly KeyboardLayouts<KeyboardLayoutInfo, Enum> _assignKeyLayout;
        /// <summary>
        /// The irregular layout is only assigned in the Keyboard branch. For a Mouse device, for
        /// any other device type, and after parameterless construction, it stays null.
        /// </summary>
        readonly KeyboardLayouts<KeyboardLayoutInfo, Enum> _assignIrregularLayout;
        /// <summary>
        /// This constructor assigns nothing, so Layer keeps its default and all six Assign
        /// properties return null. Code that builds a MainLayout this way must not iterate the
        /// layouts.
        /// </summary>
        public MainLayout()
        {

        }
        /// <summary>
        /// Builds every layout for one layer, passing userKeyType to each factory so every
        /// collection is tagged with the same layer. For example, a Keyboard device with a given
        /// layer gets six non-null layouts, while a Mouse device with the same layer gets five,
        /// with the irregular layout left null.
        /// </summary>
        public MainLayout(KeybindDeviceType deviceType, KEYBOARD_LAYER userKeyType)
        {
            Layer = userKeyType;
            // These three layouts do not depend on deviceType, so they are built before the switch
            // and exist for every device type, including one the switch does not handle.
            _assigBasicCharacterLayout = CreateBasicCharacterLayout(userKeyType);
            _assignSymbolLayout = CreateSymbolLayout(userKeyType);
            _assignFunctionLayout = CreateFunctionLayout(userKeyType);
            // Only Keyboard and Mouse are handled, and there is no default branch. Any other
            // deviceType value passes through the switch untouched, which leaves the shortcut, key
            // and irregular layouts null.
            switch (deviceType)
            {
                case KeybindDeviceType.Keyboard:
                    // A keyboard gets keyboard-specific shortcut and key layouts plus the
                    // irregular layout, so all six properties are non-null after this branch.
                    _assignShortcutLayout = CreateKeyboardShortcutLayout(userKeyType);
                    _assignKeyLayout = CreateKeyboardLayout(userKeyType);
                    _assignIrregularLayout = CreateIrregularLayout(userKeyType);
                    break;
                case KeybindDeviceType.Mouse:
                    // A mouse gets its own shortcut and key factories in place of the keyboard
                    // ones. Because nothing assigns the irregular layout here,
                    // AssignIrregularLayout returns null for mice.
                    _assignShortcutLayout = CreateMouseShortcutLayout(userKeyType);
                    _assignKeyLayout = CreateMouseKeyboardLayout(userKeyType);
                    break;
            }
        }
        /// <summary>
        /// These read-only accessors hand out the same collection instances the constructor built,
        /// not copies. Changes a caller makes to a returned collection are therefore seen through
        /// this MainLayout as well.
        /// </summary>
        internal KeyboardLayouts<KeyboardLayoutInfo, Enum> AssignBasicCharacterLayout => _assigBasicCharacterLayout;
        internal KeyboardLayouts<KeyboardLayoutInfo, Enum> AssignSymbolLayout => _assignSymbolLayout;
        internal KeyboardLayouts<KeyboardLayoutInfo, Enum> AssignShortcutLayout => _assignShortcutLayout;
        internal KeyboardLayouts<KeyboardLayoutInfo, Enum> AssignFunctionLayout => _assignFunctionLayout;
        internal KeyboardLayouts<KeyboardLayoutInfo, Enum> AssignKeyLayout => _assignKeyLayout;
        /// <summary>
        /// This can be null for a Mouse device, for an unhandled device type, or after
        /// parameterless construction, so a caller should check it before use.
        /// </summary>
        internal KeyboardLayouts<KeyboardLayoutInfo, Enum> AssignIrregularLayout => _assignIrregularLayout;
        /// <summary>
        /// Lists the 26 letters and the 10 top-row digits that can be assigned, all with the same
        /// key size and EDIT placement and tagged with userKeyType. Entry order and the numbers 1
        /// to 36 run A to Z, then 1 to 9, then 0, so the digit 0 gets 36 even though its label is
        /// "0". The USB_KEY_LOCATION_TABLE member on each entry is the hardware key slot that entry
        /// maps to; it is named after the key, with NUM_1 to NUM_0 for the digits. Letter slots
        /// follow physical key rows rather than the alphabet: A is slot 50, S is 51, D is 52, while
        /// Q is 33 and W is 34. Digits take the consecutive slots 16 to 25, so digit 1 is slot 16
        /// and digit 0 is slot 25. Each entry also gets its own new label collection and Placement
        /// object, so changing one entry's label does not affect another entry.
        /// </summary>
        static KeyboardLayouts<KeyboardLayoutInfo, Enum> CreateBasicCharacterLayout(KEYBOARD_LAYER userKeyType)
        {
            // The collection initializer calls Add on KeyboardLayouts once per entry, in the order
            // written, so the collection's order matches the numbering 1 to 36. The collection
            // itself is created with the same userKeyType that every entry receives and with the
            // STANDARD function type. Each entry passes KEYSIZE.KEY_E28 in both size positions.
            // Adding a key means appending an entry with the next number (37) and its own label
            // collection and Placement, so it stays independent of the others.
            var withinRangeKeys = new KeyboardLayouts<KeyboardLayoutInfo, Enum>(userKeyType, KEY_LIST_FUNCTION_TYPE.STANDARD)
            {
                new KeyboardLayoutInfo(STANDARD_KEY.A, 1, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("A",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.A,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.B, 2,  new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("B",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.B,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.C, 3, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("C",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.C,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.D, 4, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("D",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.D,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.E, 5, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("E",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.E,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.F, 6, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("F",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.F,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.G, 7, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("G",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.G,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.H, 8, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("H",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.H,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.I, 9, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("I",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.I,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.J, 10, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("J",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.J,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.K, 11, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("K",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.K,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.L, 12, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("L",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.L,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.M, 13, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("M",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.M,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.N, 14, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("N",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.N,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.O, 15, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("O",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.O,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.P, 16, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("P",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT,0),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.P,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.Q, 17, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("Q",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.Q,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.R, 18, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("R",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.R,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.S, 19, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("S",null,false) },
                        KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.S,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.T, 20, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("T",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.T,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.U, 21, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("U",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.U,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.V, 22, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("V",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.V,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.W, 23, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("W",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.W,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.X, 24, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("X",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.X,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.Y, 25, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("Y",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.Y,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.Z, 26, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("Z",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.Z,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_1, 27, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("1",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.NUM_1,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_2, 28, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("2",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.NUM_2,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_3, 29, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("3",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.NUM_3,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_4, 30, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("4",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.NUM_4,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_5, 31, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("5",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.NUM_5,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_6, 32, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("6",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.NUM_6,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_7, 33, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("7",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.NUM_7,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_8, 34, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("8",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.NUM_8,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_9, 35, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("9",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.NUM_9,userKeyType),
                new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_0, 36, new ObservableCollection<KeyLabelInfo> { new KeyLabelInfo("0",null,false) },
                        KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28,USB_KEY_LOCATION_TABLE.NUM_0,userKeyType)
            };
            // Every call builds a brand-new collection with new entries. Two MainLayout instances,
            // even with the same layer, therefore never share basic-character entries or labels.
            return withinRangeKeys;
        }
    }
}
