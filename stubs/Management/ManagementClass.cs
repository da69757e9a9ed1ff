/*
 * Stand-in for Windows' WMI (System.Management), which Mono does not implement. Only the
 * Win32_Processor class is known: one instance per processor listed in /proc/cpuinfo, whose
 * ProcessorId is derived from that processor's identifying fields, so it stays the same on every
 * run on one machine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        private static readonly string[] IdentifyingFields =
        {
            "vendor_id", "cpu family", "model", "stepping",
            "CPU implementer", "CPU architecture", "CPU variant", "CPU part", "CPU revision",
        };

        private readonly string _path;

        public ManagementClass(string path)
        {
            _path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            // Any class other than Win32_Processor throws here, whereas WMI returns the instances
            // of whatever class the path names.
            if (_path != "Win32_Processor")
                throw new NotSupportedException("Unknown management class: " + _path);

            var instances = new ManagementObjectCollection();
            using (var sha = SHA256.Create())
                foreach (var block in File.ReadAllText("/proc/cpuinfo").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var fields = block.Split('\n').Select(line => line.Split(new[] { ':' }, 2))
                        .Where(pair => pair.Length == 2)
                        .ToLookup(pair => pair[0].Trim(), pair => pair[1].Trim());
                    if (!fields.Contains("processor"))
                        continue;

                    var identity = string.Join("|", IdentifyingFields.Select(name => fields[name].FirstOrDefault()));
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(identity));
                    var processor = new ManagementObject();
                    // This ProcessorId is a hash of cpuinfo fields, not the CPUID-based value that
                    // WMI reports.
                    processor.Properties["ProcessorId"] = new PropertyData { Value = BitConverter.ToString(hash, 0, 8).Replace("-", "") };
                    instances.Add(processor);
                }
            return instances;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>();
    }

    public class PropertyData
    {
        public object Value { get; set; }
    }
}
