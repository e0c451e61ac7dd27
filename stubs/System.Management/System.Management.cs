// Stand-in for the framework's System.Management (WMI), which Mono does not implement: the two
// WMI classes the offload logs ask for, Win32_OperatingSystem (Caption) and Win32_Processor
// (DeviceID, CurrentClockSpeed in MHz), answered from this machine's /etc/os-release and
// /proc/cpuinfo. An assembly without a strong name, so Mono loads it from the program's folder.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementBaseObject : IDisposable
    {
        protected Dictionary<string, object> properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Every instance of a WMI class on this machine, each as its properties by name.
        /// </summary>
        internal static List<Dictionary<string, object>> Instances(string className)
        {
            List<Dictionary<string, object>> instances = new List<Dictionary<string, object>>();
            if (className.Equals("Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
            {
                string caption = Environment.OSVersion.ToString();
                if (File.Exists("/etc/os-release"))
                {
                    Match name = Regex.Match(File.ReadAllText("/etc/os-release"), "^PRETTY_NAME=\"?([^\"\n]*)", RegexOptions.Multiline);
                    if (name.Success)
                        caption = name.Groups[1].Value;
                }
                instances.Add(new Dictionary<string, object> { { "Caption", caption } });
            }
            else if (className.Equals("Win32_Processor", StringComparison.OrdinalIgnoreCase))
            {
                // One block of /proc/cpuinfo per processor; where it gives no "cpu MHz" the clock is
                // read from cpufreq (kHz).
                string[] blocks = File.ReadAllText("/proc/cpuinfo").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < blocks.Length; i++)
                {
                    if (!blocks[i].StartsWith("processor"))
                        continue;
                    Match mhz = Regex.Match(blocks[i], @"^cpu MHz\s*:\s*([0-9.]+)", RegexOptions.Multiline);
                    string freq = "/sys/devices/system/cpu/cpu" + instances.Count + "/cpufreq/cpuinfo_max_freq";
                    uint speed = mhz.Success ? (uint)Math.Round(double.Parse(mhz.Groups[1].Value, Globalization.CultureInfo.InvariantCulture))
                        : File.Exists(freq) ? uint.Parse(File.ReadAllText(freq).Trim()) / 1000 : 0;
                    instances.Add(new Dictionary<string, object> { { "DeviceID", "CPU" + instances.Count }, { "CurrentClockSpeed", speed } });
                }
            }
            else
            {
                throw new ArgumentException("Invalid class " + className);
            }
            return instances;
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(Dictionary<string, object> properties) : base(properties)
        {
        }

        /// <summary>
        /// An object path of the form Class.Key='Value', e.g. Win32_Processor.DeviceID='CPU0'.
        /// </summary>
        public ManagementObject(string path) : base(null)
        {
            Match parts = Regex.Match(path, @"^(\w+)\.(\w+)='?([^']*)'?$");
            if (!parts.Success)
                throw new ArgumentException("Invalid object path " + path);
            properties = Instances(parts.Groups[1].Value).FirstOrDefault(instance => parts.Groups[3].Value.Equals(instance[parts.Groups[2].Value]));
            if (properties == null)
                throw new ArgumentException("Not found: " + path);
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        protected List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        protected string className;

        /// <summary>
        /// A WQL query; only its class (SELECT ... FROM Class) is read, every property is given.
        /// </summary>
        public ManagementObjectSearcher(string queryString)
        {
            className = Regex.Match(queryString, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(ManagementBaseObject.Instances(className).Select(properties => new ManagementObject(properties)).ToList());
        }

        public void Dispose()
        {
        }
    }
}
