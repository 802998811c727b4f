// Stand-in for System.Management (WMI) in builds not made on Windows: the searcher runs a small
// part of WQL, SELECT <properties|*> FROM <class> [WHERE <property> = <value>], against the WMI
// classes the common library queries, answered from this machine (see Win32Classes).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementException : SystemException
    {
        internal ManagementException(string message) : base(message)
        {
        }
    }

    public class SelectQuery
    {
        public SelectQuery(string queryString)
        {
            QueryString = queryString;
        }

        internal string QueryString { get; }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex wql = new Regex(
            @"^\s*SELECT\s+(?<properties>\*|\w+(\s*,\s*\w+)*)\s+FROM\s+(?<class>\w+)(\s+WHERE\s+(?<property>\w+)\s*=\s*(?<value>'[^']*'|""[^""]*""|[^\s'""]+))?\s*$",
            RegexOptions.IgnoreCase);
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectSearcher(SelectQuery query) : this(query.QueryString)
        {
        }

        /// <summary>
        /// Throws ManagementException, as WMI does, for a query outside the supported form, an
        /// unknown class, or a property the class does not have.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            var match = wql.Match(queryString ?? string.Empty);
            if (!match.Success)
            {
                throw new ManagementException("Invalid query");
            }

            var instances = Win32Classes.GetInstances(match.Groups["class"].Value) ?? throw new ManagementException("Invalid class");
            var selected = match.Groups["properties"].Value == "*" ? null : match.Groups["properties"].Value.Split(',').Select(x => x.Trim()).ToList();
            var filter = match.Groups["property"].Success ? match.Groups["property"].Value : null;
            var filterValue = match.Groups["value"].Value.Trim('\'', '"');

            var result = new List<ManagementObject>();
            foreach (var instance in instances)
            {
                if (filter != null && !string.Equals(Convert.ToString(GetValue(instance, filter), CultureInfo.InvariantCulture), filterValue, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var properties = (selected ?? instance.Keys.ToList()).ToDictionary(x => x, x => GetValue(instance, x), StringComparer.OrdinalIgnoreCase);
                result.Add(new ManagementObject(properties));
            }

            return new ManagementObjectCollection(result);
        }

        public void Dispose()
        {
        }

        private static object GetValue(IDictionary<string, object> instance, string property)
        {
            return instance.TryGetValue(property, out var value) ? value : throw new ManagementException("Invalid query");
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly IEnumerable<ManagementObject> objects;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator() => objects.GetEnumerator();
    }

    public class ManagementBaseObject
    {
        internal ManagementBaseObject(IDictionary<string, object> properties)
        {
            Properties = new PropertyDataCollection(properties);
        }

        public PropertyDataCollection Properties { get; }

        public object this[string propertyName] => Properties[propertyName].Value;
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(IDictionary<string, object> properties) : base(properties)
        {
        }
    }

    public class PropertyDataCollection
    {
        private readonly IDictionary<string, object> properties;

        internal PropertyDataCollection(IDictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public PropertyData this[string propertyName] =>
            properties.TryGetValue(propertyName, out var value) ? new PropertyData(value) : throw new ManagementException("Not found");
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
