/*
 * Mouse profile collection with one shared Current instance; the second constructor seeds it with
 * given profiles.
 */
namespace PCWidget.Model
{
    public class MouseProfileCollection : KeyboardMouseProfileCollection<MouseProfile>
    {
        public static MouseProfileCollection Current { get; } = new MouseProfileCollection();

        public MouseProfileCollection() : base()
        {
        }
        public MouseProfileCollection(IEnumerable<MouseProfile> mouseProfiles) : base(mouseProfiles)
        {
        }
    }
}
