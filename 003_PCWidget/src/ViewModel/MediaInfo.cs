/*
 * Describes a media selection for either the keyboard or the mouse, holding its byte value, a
 * label from ToName and the device it belongs to. The device-only constructor builds an empty
 * entry with value 0 and an empty label. All properties are get-only and are set in the
 * constructors.
 */
using System;
using PCWidget.Utility;
using static PCWidget.View.MouseAssign;

namespace PCWidget.ViewModel
{
    public class MediaInfo : Utility.ObservableObject
    {
        /// <summary>
        /// null用
        /// </summary>
        /// <param name="target"></param>
        public MediaInfo(View.KeybindDeviceType target)
        {
            Value       = 0;
            Label       = String.Empty;
            TargetType  = target;
        }
        
        public MediaInfo(View.KeyboardAssign.MEDIA_SELECT_TYPE media)
        {
            // Both media enums are converted the same way, so TargetType is what tells apart
            // entries with equal byte values.
            Value       = Convert.ToByte(media);
            Label       = media.ToName();
            TargetType  = View.KeybindDeviceType.Keyboard;
        }
        
        public MediaInfo(View.MouseAssign.MEDIA_SELECT_TYPE media)
        {
            Value       = Convert.ToByte(media);
            Label       = media.ToName();
            TargetType  = View.KeybindDeviceType.Mouse;
        }
        public override string ToString()
        {
            return Label;
        }
        public string Label { get; }
        public byte Value { get; }
        public Enum BaseValue { get; }
        public View.KeybindDeviceType TargetType { get; }
    }
}
