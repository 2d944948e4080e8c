// Stand-in for the Windows WMI device list (System.Management, Win32_PnPEntity) off Windows. It lists the
// headset dongle of the HeadsetDongle stand-in as Windows would: a COM port device (Ports class) while the
// dongle runs its normal firmware, a HID device (HIDClass) while it waits in its 1st boot loader, nothing
// while it is unplugged. The dongle's state is read from the HeadsetDongle folder beside this assembly.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private const string PORTS_CLASS_GUID = "{4d36e978-e325-11ce-bfc1-08002be10318}";
        private const string HID_CLASS_GUID = "{745a17a0-74d3-11d0-b6fe-00a0c90f57da}";

        private readonly string classGuid;

        /// <summary>
        /// The real class runs the WQL query against WMI in the given scope; here the scope and all
        /// of the query but a ClassGuid="..." condition are ignored, and without that condition
        /// both dongle entries may match.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString)
        {
            Match m = Regex.Match(queryString, "ClassGuid=\"([^\"]+)\"");
            classGuid = m.Success ? m.Groups[1].Value : null;
        }

        public ManagementObjectCollection Get()
        {
            var found = new List<ManagementBaseObject>();
            string dir = Path.Combine(AppContext.BaseDirectory, "HeadsetDongle");
            string modeFile = Path.Combine(dir, "mode");
            string mode = File.Exists(modeFile) ? File.ReadAllText(modeFile).Trim() : string.Empty;
            if (mode == "normal" && (classGuid == null || string.Equals(classGuid, PORTS_CLASS_GUID, StringComparison.OrdinalIgnoreCase)))
            {
                string port = File.ReadAllText(Path.Combine(dir, "port")).Trim();
                found.Add(new ManagementBaseObject(PORTS_CLASS_GUID, @"USB\VID_054C&PID_0E53\0001", "USB Serial Device (" + port + ")"));
            }
            if (mode == "1stboot" && (classGuid == null || string.Equals(classGuid, HID_CLASS_GUID, StringComparison.OrdinalIgnoreCase)))
            {
                found.Add(new ManagementBaseObject(HID_CLASS_GUID, @"HID\VID_054C&PID_0E61\0001", "USB Input Device"));
            }
            return new ManagementObjectCollection(found);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> items;

        internal ManagementObjectCollection(List<ManagementBaseObject> items)
        {
            this.items = items;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(items);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private readonly List<ManagementBaseObject> items;
            private int index = -1;

            internal ManagementObjectEnumerator(List<ManagementBaseObject> items)
            {
                this.items = items;
            }

            public ManagementBaseObject Current
            {
                get { return items[index]; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                index++;
                return index < items.Count;
            }

            public void Reset()
            {
                index = -1;
            }

            public void Dispose()
            {
            }
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        private readonly PropertyDataCollection properties = new PropertyDataCollection();

        /// <summary>
        /// Each object carries only these three properties, where a real Win32_PnPEntity result has
        /// many more.
        /// </summary>
        internal ManagementBaseObject(string classGuid, string pnpDeviceId, string name)
        {
            properties.Add("ClassGuid", classGuid);
            properties.Add("PNPDeviceID", pnpDeviceId);
            properties.Add("Name", name);
        }

        public virtual PropertyDataCollection Properties
        {
            get { return properties; }
        }

        public object this[string propertyName]
        {
            // A property name that is not set throws KeyNotFoundException from the dictionary
            // here, while System.Management throws a ManagementException.
            get { return properties[propertyName].Value; }
        }

        public void Dispose()
        {
        }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, PropertyData> items = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string name, object value)
        {
            items[name] = new PropertyData(value);
        }

        public virtual PropertyData this[string propertyName]
        {
            get { return items[propertyName]; }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }
}
