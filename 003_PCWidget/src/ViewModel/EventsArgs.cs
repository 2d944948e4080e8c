/*
 * Event argument types for key assignment. One carries the target layer, the updated assignment
 * and an optional default key entry; the other carries a profile update result and a message.
 * Every property has a setter, so the parameterless constructors let callers fill the values in
 * later.
 */
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;
using static PCWidget.View.KeyboardAssign;
using System;
using System.Collections.Generic;

namespace PCWidget.ViewModel
{
    internal class KeySettingProfileEventArgs : EventArgs
    {
        public KeySettingProfileEventArgs() { }
        /// <summary>
        /// When defaultItem is omitted it takes default(KeyValuePair), so DefaultItem holds the
        /// default key and the default value rather than a real table entry.
        /// </summary>
        public KeySettingProfileEventArgs(KEYBOARD_LAYER layer, AssignedKeySettingItem updatedItem, KeyValuePair<USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue> defaultItem = default(KeyValuePair<USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue>))
        {
            this.TargetLayer = layer;
            this.UpdatedItem = updatedItem;
            this.DefaultItem = defaultItem;
        }
        internal KEYBOARD_LAYER TargetLayer { get; set; }

        internal AssignedKeySettingItem UpdatedItem { get; set; }

        internal KeyValuePair<USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue> DefaultItem { get; set; }
    }

    internal class KeybindSettingUpdateCheckEventArgs : EventArgs
    {
        public KeybindSettingUpdateCheckEventArgs() { }
        public KeybindSettingUpdateCheckEventArgs(ProfileUpdateResult result, string message)
        {
            this.UpdateResult = result;
            this.Message = message;
        }

        internal ProfileUpdateResult UpdateResult { get; set; }

        internal string Message { get; set; }
    }
}
