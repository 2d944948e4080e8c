/*
 * Pairs an Assign with a display label for binding. The label comes from the assign's target
 * device: a keyboard value is cast to the keyboard assign enum and a mouse value to the mouse one
 * before ToName is called. SetParam copies another instance into this one in place.
 */
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public class AssignTypeInfo : Utility.ObservableObject
    {
        private Assign _assignType;
        private string _label;
        
        public AssignTypeInfo()
        {
        }
        
        public AssignTypeInfo(Assign assign)
        {
            AssignType = assign;
            
            // Any other TargetType leaves Label null, so ToString then returns null.
            if ((View.KeybindDeviceType.Keyboard == assign.TargetType))
            {
                Label = ((View.KeyboardAssign.ASSIGN_TYPE)assign.Value).ToName();
            }
            else if ((View.KeybindDeviceType.Mouse == assign.TargetType))
            {
                Label = ((View.MouseAssign.ASSIGN_TYPE)assign.Value).ToName();
            }
        }

        public Assign AssignType
        {
            get => _assignType;
            set => SetProperty(ref _assignType, value);
        }
        
        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }
        
        public void SetParam(AssignTypeInfo source)
        {
            Label = source.Label;
            // When AssignType is null, the source's assign is not copied and only the label
            // changes.
            AssignType?.SetParam(source.AssignType);
        }
        
        public override string ToString()
        {
            return Label;
        }
    }
}
