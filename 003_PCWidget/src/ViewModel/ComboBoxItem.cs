/*
 * Labelled byte value for combo box lists: equality and hashing use only the byte, and ToString
 * returns the label.
 */
namespace PCWidget.ViewModel
{
    public class ComboBoxItem
    {
        public ComboBoxItem(string name, object value)
        {
            this.name = name;
            // Unboxing cast: value must be a boxed byte, so passing a boxed int such as 1 throws
            // InvalidCastException.
            this.value = (byte)value;
        }
        public string name { get; set; }
        public byte value { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }
            return value == ((ComboBoxItem)obj).value;
        }

        public override int GetHashCode()
        {
            return value;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
