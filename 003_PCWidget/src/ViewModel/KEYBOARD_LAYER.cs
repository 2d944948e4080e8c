/*
 * Two key-assignment layers numbered from 1, each with a Display attribute whose Name is read from
 * StringResources for its localized label.
 */
namespace PCWidget.ViewModel
{
    public enum KEYBOARD_LAYER
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "STR_KEY_ASSIGNMENT_LAYER_MAIN", ResourceType = typeof(PCWidget.Properties.StringResources))]
        STANDARD = 1,

        [System.ComponentModel.DataAnnotations.Display(Name = "STR_KEY_ASSIGNMENT_LAYER_FN", ResourceType = typeof(PCWidget.Properties.StringResources))]
        FUNCTION = 2
    }
}
