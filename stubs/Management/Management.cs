// Stand-in for System.Management: WMI is a service of Windows, which these machines lack. Only
// what REStartup's REComputerInfoHelper calls, answering from a text file of WMI instances:
// wmi.txt beside this assembly, or the file that RESTARTUP_WMI_FILE names. A query gives the
// instances of the class it names.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// Reads the text file anew on each query. A line without '=' opens an instance of that class,
    /// and each Key=value line after it adds a property. A query gets the instances whose class
    /// matches the word after FROM, ignoring case.
    /// </summary>
    public class SelectQuery
    {
        public SelectQuery(string queryString) { QueryString = queryString; }
        public string QueryString { get; }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString) { this.queryString = queryString; }
        public ManagementObjectSearcher(SelectQuery query) : this(query.QueryString) { }

        public ManagementObjectCollection Get()
        {
            // Any WHERE clause is ignored, unlike WMI, so every instance of the class comes back.
            return Instances.Of(Regex.Match(queryString, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value);
        }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects) { this.objects = objects; }

        public IEnumerator GetEnumerator() { return objects.GetEnumerator(); }

        public void Dispose() { }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal ManagementBaseObject(string className, List<KeyValuePair<string, string>> values)
        {
            ClassName = className;
            Values = values;
            Properties = new PropertyDataCollection(this);
        }
        internal string ClassName { get; }
        internal List<KeyValuePair<string, string>> Values { get; }
        public PropertyDataCollection Properties { get; }

        public object this[string propertyName]
        {
            // A missing property gives null here, where WMI throws.
            get { return Values.Where(v => v.Key == propertyName).Select(v => v.Value).FirstOrDefault(); }
        }

        public void Dispose() { }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string className, List<KeyValuePair<string, string>> values) : base(className, values) { }

        /// <summary>The instance's path, as WMI gives it: Class.Key="value".</summary>
        public override string ToString()
        {
            return ClassName + "." + Values[0].Key + "=\"" + Values[0].Value + "\"";
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass(string path) : base(path, new List<KeyValuePair<string, string>>()) { }

        public ManagementObjectCollection GetInstances() { return Instances.Of(ClassName); }
    }

    public class PropertyDataCollection
    {
        private readonly ManagementBaseObject owner;

        internal PropertyDataCollection(ManagementBaseObject owner) { this.owner = owner; }

        public PropertyData this[string propertyName]
        {
            get { return new PropertyData(owner[propertyName]); }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value) { Value = value; }
        public object Value { get; }
    }

    internal static class Instances
    {
        internal static ManagementObjectCollection Of(string className)
        {
            string file = Environment.GetEnvironmentVariable("RESTARTUP_WMI_FILE");
            if (string.IsNullOrEmpty(file))
                file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Instances).Assembly.CodeBase).LocalPath), "wmi.txt");
            var instances = new List<ManagementObject>();
            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim() != "" && !l.StartsWith("#")))
            {
                int equals = line.IndexOf('=');
                if (equals < 0) instances.Add(new ManagementObject(line.Trim(), new List<KeyValuePair<string, string>>()));
                else instances.Last().Values.Add(new KeyValuePair<string, string>(line.Substring(0, equals).Trim(), line.Substring(equals + 1)));
            }
            return new ManagementObjectCollection(instances.Where(i => string.Equals(i.ClassName, className, StringComparison.OrdinalIgnoreCase)).ToList());
        }
    }
}
