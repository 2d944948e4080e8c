/*
 * Keyboard profile collection with one shared Current instance; the second constructor starts it
 * from the given profiles.
 */
namespace PCWidget.Model
{
    public class KeyboardProfileCollection : KeyboardMouseProfileCollection<KeyboardProfile>
    {
        public static KeyboardProfileCollection Current { get; } = new KeyboardProfileCollection();

        public KeyboardProfileCollection() : base()
        {
        }
        public KeyboardProfileCollection(IEnumerable<KeyboardProfile> keyboardProfiles) : base(keyboardProfiles)
        {
        }
    }
}
