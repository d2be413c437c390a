// Stand-in: the framework's data dictionary (named entries, falling back to a parent dictionary).
using System.Collections.Generic;

namespace Keysight.SA.Data
{
    public interface IDataDictionary
    {
        object this[string key] { get; set; }
        T SafeGet<T>(string key);
        void Add(string key, object value);
        bool Contains(string key);
        IEnumerable<string> Keys { get; }
    }

    public class DataDictionary : IDataDictionary
    {
        private readonly Dictionary<string, object> _entries = new Dictionary<string, object>();

        private readonly IDataDictionary _parent;

        public DataDictionary(IDataDictionary parent = null) { _parent = parent; }

        public IEnumerable<string> Keys => _entries.Keys;

        /// <summary>Null when absent here and in the parent. Setting a key that holds a parameter sets its value.</summary>
        public object this[string key]
        {
            get
            {
                object value;
                if (_entries.TryGetValue(key, out value)) return value;
                return _parent?[key];
            }
            set
            {
                IParameter parameter = this[key] as IParameter;
                if (parameter != null)
                    parameter.BoxedValue = value;
                else
                    _entries[key] = value;
            }
        }

        public T SafeGet<T>(string key)
        {
            object value = this[key];
            return value is T ? (T)value : default(T);
        }

        public void Add(string key, object value) { _entries[key] = value; }

        public bool Contains(string key) { return _entries.ContainsKey(key); }
    }
}
