// Stand-in for LitJson: JsonData, a view over the plain values that Json.Deserialize returns.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson
{
    public class JsonData
    {
        private readonly object value;

        public JsonData(object value)
        {
            this.value = value;
        }

        // The object's entries as Json.Deserialize made them (Contains(key), [key]).
        public IDictionary Dictionary
        {
            get { return value as IDictionary; }
        }

        public JsonData this[string key]
        {
            get { return new JsonData(((Dictionary<string, object>)value)[key]); }
        }

        public JsonData this[int index]
        {
            get { return new JsonData(((List<object>)value)[index]); }
        }

        public int Count
        {
            get { return ((ICollection)value).Count; }
        }

        // A plain value as its text; an object or array as JSON text.
        public override string ToString()
        {
            if (value is ICollection)
                return JsonSerializer.Serialize(value);
            return value == null ? "" : value.ToString();
        }
    }
}
