/*
 * Describes a mouse function selection made for either a keyboard key or a mouse button, holding
 * its byte value, a label from ToName and the device it came from. The device-only constructor
 * makes an empty placeholder with value 0 and an empty label. Setters are private and raise no
 * change notifications.
 */
using System;
using PCWidget.Utility;
using static PCWidget.View.MouseAssign;

namespace PCWidget.ViewModel
{
    public class MouseInfo : Utility.ObservableObject
    {
        /// <summary>
        /// null用
        /// </summary>
        /// <param name="target"></param>
        public MouseInfo(View.KeybindDeviceType target)
        {
            Value       = 0;
            Label       = String.Empty;
            TargetType  = target;
        }
        public MouseInfo(View.KeyboardAssign.MOUSE_SELECT_TYPE mouse)
        {
            // Value comes from a different enum depending on the constructor, so it identifies a
            // function only together with TargetType.
            Value       = Convert.ToByte(mouse);
            Label       = mouse.ToName();
            TargetType  = View.KeybindDeviceType.Keyboard;
        }
        public MouseInfo(View.MouseAssign.MOUSE_SELECT_TYPE mouse)
        {
            Value       = Convert.ToByte(mouse);
            Label       = mouse.ToName();
            TargetType  = View.KeybindDeviceType.Mouse;
        }
        public override string ToString()
        {
            return Label;
        }
        public string Label { get; private set;                 }
        public byte Value   { get; private set;                 }
        public View.KeybindDeviceType TargetType { get; private set; }
    }
}
