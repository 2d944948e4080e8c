/*
 * Holds two small types used by the macro editor dialog. ScanCodeInfo pairs a scan code with flags
 * and compares by both values, so it can serve as a dictionary key. MacroEditorDialogParam is the
 * observable data handed to the dialog: macro name, keyboard language, the editable list of macro
 * actions, and the macro key being edited.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.ViewModel
{
    public class ScanCodeInfo : IEquatable<ScanCodeInfo>
    {
        public uint ScanCode { get; }
        public uint Flags { get; }

        public ScanCodeInfo(uint scanCode, uint flags)
        {
            ScanCode = scanCode;
            Flags = flags;
        }

        public bool Equals(ScanCodeInfo? other)
        {
            // Equality requires both the scan code and the flags to match. So (0x1c, 0) and (0x1c,
            // extended) are different keys in the lookup table.
            return other is not null && ScanCode == other.ScanCode && Flags == other.Flags;
        }

        public override bool Equals(object? obj) => Equals(obj as ScanCodeInfo);

        /// <summary>
        /// Combines the same two fields that Equals compares, which keeps hashing consistent with
        /// equality for dictionary lookups.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(ScanCode, Flags);
    }

    public class MacroEditorDialogParam : ObservableObject
    {
        private string name;
        public string Name { get => name; set => SetProperty(ref this.name, value); }
        private MULTI_LANGUAGE language;
        public MULTI_LANGUAGE Language { get => language; set => SetProperty(ref this.language, value); }

        public PCWidget.Utility.BulkObservableCollection<PCWidget.Communication.KeyboardParam.MacroAction> Actions => actions;
        /// <summary>
        /// Created once per instance and exposed only through a getter, so bindings always see the
        /// same collection; its contents are edited in place.
        /// </summary>
        private Utility.BulkObservableCollection<PCWidget.Communication.KeyboardParam.MacroAction> actions = new Utility.BulkObservableCollection<PCWidget.Communication.KeyboardParam.MacroAction>();
        /// <summary>
        /// A plain field, so changing it raises no property-change notification, unlike Name and
        /// Language.
        /// </summary>
        public MACRO_KEY MacroKey;
    }
}
