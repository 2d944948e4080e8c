/*
 * Adds a profile name to the base profile and compares by base identity plus name. Assigning
 * ProfileName goes through SetProfileProperty, so edits inside the new name element raise the
 * profile's change events.
 */
using PCWidget.Communication;

namespace PCWidget.Model
{
    public class KeyboardMouseProfile : KeyboardMouseProfileBase, IEquatable<KeyboardMouseProfile>
    {
        private KeyboardParam.ProfileNameElement profileName;
        public KeyboardParam.ProfileNameElement ProfileName
        {
            get => profileName;
            set => SetProfileProperty(ref profileName, value);
        }

        public KeyboardMouseProfile() : base()
        {
            profileName = new KeyboardParam.ProfileNameElement();
        }

        public override bool Equals(KeyboardMouseProfileBase other)
        {
            return Equals(other as KeyboardMouseProfile);
        }
        public virtual bool Equals(KeyboardMouseProfile other)
        {
            return other != null &&
                base.Equals(other) &&
                ProfileName.Equals(other.ProfileName);
        }

        /// <summary>
        /// Shows the name string inside the name element.
        /// </summary>
        public override string ToString()
        {
            return ProfileName.ProfileName;
        }
    }

}
