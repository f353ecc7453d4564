// Replacement for System.Management (WMI), which Mono doesn't implement: compiled into DataManager
// off Windows, with only the members that MachineFingerprint reads. The three classes it asks for
// are answered from this machine's /proc/cpuinfo, first disk (/sys/block) and /sys/class/net.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class PropertyData
    {
        public object Value { get; internal set; }
    }

    public class PropertyDataCollection
    {
        // WMI matches property names regardless of case.
        internal Dictionary<string, PropertyData> Items = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        public PropertyData this[string propertyName]
        {
            get { return Items[propertyName]; }
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        public PropertyDataCollection Properties { get; } = new PropertyDataCollection();

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }

        internal ManagementBaseObject Set(string propertyName, object value)
        {
            Properties.Items[propertyName] = new PropertyData { Value = value };
            return this;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private List<ManagementObject> objects;

        internal ManagementObjectCollection(string className)
        {
            objects = Read(className).ToList();
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(objects.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator
        {
            private List<ManagementObject>.Enumerator inner;

            internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator inner)
            {
                this.inner = inner;
            }

            public ManagementBaseObject Current
            {
                get { return inner.Current; }
            }

            object IEnumerator.Current
            {
                get { return inner.Current; }
            }

            public bool MoveNext()
            {
                return inner.MoveNext();
            }

            public void Reset()
            {
                throw new NotSupportedException();
            }
        }

        private static IEnumerable<ManagementObject> Read(string className)
        {
            // Other class names give an empty collection here, where WMI reports an invalid class.
            switch (className)
            {
                case "Win32_Processor":
                    // The first processor's identifying lines, without its number and speeds.
                    string first = File.ReadAllText("/proc/cpuinfo").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries)[0];
                    string id = string.Join(" ", first.Split('\n').Select(l => l.Split(':'))
                        .Where(p => p.Length == 2 && !p[0].Trim().Equals("processor", StringComparison.OrdinalIgnoreCase) && !p[0].Contains("MHz") && !p[0].Contains("MIPS"))
                        .Select(p => p[1].Trim()));
                    // ProcessorId here is the cpuinfo values joined by spaces, not the hexadecimal
                    // string WMI gives.
                    yield return (ManagementObject)new ManagementObject().Set("ProcessorId", id);
                    break;
                case "Win32_DiskDrive":
                    foreach (string disk in Directory.GetDirectories("/sys/block").OrderBy(d => d).Where(d => Directory.Exists(Path.Combine(d, "device"))))
                    {
                        string serial = Path.Combine(disk, "serial");
                        string signature = File.Exists(serial) ? File.ReadAllText(serial) : File.ReadAllText(Path.Combine(disk, "dev"));
                        // Both are strings here, the block device's name and its serial or dev
                        // file's text, where WMI gives a device instance path and a number.
                        yield return (ManagementObject)new ManagementObject().Set("PNPDeviceID", Path.GetFileName(disk)).Set("Signature", signature);
                    }
                    break;
                case "Win32_NetworkAdapterConfiguration":
                    foreach (string adapter in Directory.GetDirectories("/sys/class/net").OrderBy(d => d))
                    {
                        bool up = File.ReadAllText(Path.Combine(adapter, "operstate")).Trim() == "up";
                        string mac = File.ReadAllText(Path.Combine(adapter, "address")).Trim().ToUpperInvariant();
                        // IPEnabled follows the link's operstate here, not whether TCP/IP is
                        // enabled as in WMI.
                        yield return (ManagementObject)new ManagementObject().Set("IPEnabled", up).Set("MacAddress", mac);
                    }
                    break;
            }
        }
    }

    public class ManagementClass : IDisposable
    {
        private string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(className);
        }

        public void Dispose()
        {
        }
    }

    public class SelectQuery
    {
        internal string ClassName;

        /// <summary>
        /// condition and selectedProperties are ignored, so every instance comes back with all its
        /// properties, unlike WMI.
        /// </summary>
        public SelectQuery(string className, string condition, string[] selectedProperties)
        {
            ClassName = className;
        }
    }

    public class ManagementObjectSearcher
    {
        public SelectQuery Query { get; set; }

        public ManagementObjectSearcher()
        {
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(Query.ClassName);
        }
    }
}
