// Stand-in for System.Management (WMI queries). Answers
// "SELECT * FROM Win32_NetworkAdapterConfiguration [WHERE Prop = value [AND ...]]" with one row
// per network interface of this machine (System.Net.NetworkInformation), read when Get() is
// called. Row properties: Description (the interface name, e.g. "lo"), IPEnabled (interface not
// down and holding an address), IPAddress and IPSubnet (string[], IPv4 first; null when none).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(query ?? "", @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+?))?\s*$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // A query that fails to parse, or names a class other than
            // Win32_NetworkAdapterConfiguration, throws ArgumentException in this stub.
            // System.Management reports both of these as ManagementException.
            if (!m.Success) throw new ArgumentException("Invalid query: " + query);
            if (!m.Groups[1].Value.Equals("Win32_NetworkAdapterConfiguration", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid class: " + m.Groups[1].Value);

            var conditions = new List<KeyValuePair<string, string>>();
            if (m.Groups[2].Success)
            {
                // Conditions must have the form Prop = value and be joined by AND. A condition
                // using another WQL operator, such as <> or LIKE, fails the pattern and throws
                // ArgumentException here.
                foreach (string part in Regex.Split(m.Groups[2].Value, @"\s+AND\s+", RegexOptions.IgnoreCase))
                {
                    Match c = Regex.Match(part, @"^\s*(\w+)\s*=\s*(.+?)\s*$");
                    if (!c.Success) throw new ArgumentException("Invalid query: " + query);
                    conditions.Add(new KeyValuePair<string, string>(c.Groups[1].Value, c.Groups[2].Value));
                }
            }

            var rows = new List<ManagementObject>();
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                ManagementObject row = AdapterConfiguration(ni);
                if (conditions.TrueForAll(c => row.Matches(c.Key, c.Value))) rows.Add(row);
            }
            return new ManagementObjectCollection(rows);
        }

        static ManagementObject AdapterConfiguration(NetworkInterface ni)
        {
            var addresses = new List<string>();
            var subnets = new List<string>();
            var v6 = new List<UnicastIPAddressInformation>();
            foreach (UnicastIPAddressInformation u in ni.GetIPProperties().UnicastAddresses)
            {
                if (u.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    addresses.Add(u.Address.ToString());
                    subnets.Add(u.IPv4Mask != null ? u.IPv4Mask.ToString() : "0.0.0.0");
                }
                else if (u.Address.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    v6.Add(u);
                }
            }
            foreach (UnicastIPAddressInformation u in v6)
            {
                string a = u.Address.ToString();
                int pct = a.IndexOf('%');
                addresses.Add(pct < 0 ? a : a.Substring(0, pct));
                int prefix;
                try { prefix = u.PrefixLength; } catch (NotImplementedException) { prefix = 64; }
                subnets.Add(prefix.ToString());
            }

            var row = new ManagementObject();
            // Each row holds only these four properties, while a real
            // Win32_NetworkAdapterConfiguration instance has many more. Reading any other name
            // throws ArgumentException in this stub, where System.Management throws
            // ManagementException for a property it cannot find.
            row.Properties.Add("Description", ni.Description);
            row.Properties.Add("IPEnabled", ni.OperationalStatus != OperationalStatus.Down && addresses.Count > 0);
            row.Properties.Add("IPAddress", addresses.Count > 0 ? addresses.ToArray() : null);
            row.Properties.Add("IPSubnet", subnets.Count > 0 ? subnets.ToArray() : null);
            return row;
        }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public int Count { get { return items.Count; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public void Dispose() { }
    }

    public class ManagementObject : IDisposable
    {
        public PropertyDataCollection Properties { get; } = new PropertyDataCollection();

        public object this[string propertyName] { get { return Properties[propertyName].Value; } }

        // WQL comparison: TRUE/FALSE, 'text' or "text", or a bare number or word.
        internal bool Matches(string name, string literal)
        {
            object value = Properties[name].Value;
            if (literal.Length >= 2 && (literal[0] == '\'' || literal[0] == '"') && literal[literal.Length - 1] == literal[0])
                return value is string && (string)value == literal.Substring(1, literal.Length - 2);
            if (value is bool) return literal.Equals(((bool)value) ? "TRUE" : "FALSE", StringComparison.OrdinalIgnoreCase);
            return value != null && value.ToString().Equals(literal, StringComparison.OrdinalIgnoreCase);
        }

        public void Dispose() { }
    }

    public class PropertyDataCollection : IEnumerable
    {
        readonly Dictionary<string, PropertyData> byName = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string name, object value)
        {
            byName[name] = new PropertyData(name, value);
        }

        public int Count { get { return byName.Count; } }

        public PropertyData this[string propertyName]
        {
            get
            {
                PropertyData p;
                if (!byName.TryGetValue(propertyName, out p)) throw new ArgumentException("Not found: " + propertyName);
                return p;
            }
        }

        public IEnumerator GetEnumerator() { return byName.Values.GetEnumerator(); }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }
}
