// Replacement for the outside MyJson parser: parsing is handed on to Newtonsoft.Json. A string
// node's ToString is its value; a number's is its plain text.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

public static class MyJson
{
    public interface IJsonNode
    {
        IDictionary<string, IJsonNode> asDict();
        IList<IJsonNode> AsList();
    }

    public class JsonNode_Object : Dictionary<string, IJsonNode>, IJsonNode
    {
        public IDictionary<string, IJsonNode> asDict() { return this; }
        public IList<IJsonNode> AsList() { return null; }
    }

    public class JsonNode_Array : List<IJsonNode>, IJsonNode
    {
        public IDictionary<string, IJsonNode> asDict() { return null; }
        public IList<IJsonNode> AsList() { return this; }
    }

    public class JsonNode_Value : IJsonNode
    {
        readonly string value;
        public JsonNode_Value(string value) { this.value = value; }
        public IDictionary<string, IJsonNode> asDict() { return null; }
        public IList<IJsonNode> AsList() { return null; }
        public override string ToString() { return value; }
    }

    public static IJsonNode Parse(string json)
    {
        return Convert(JToken.Parse(json));
    }

    static IJsonNode Convert(JToken token)
    {
        if (token is JObject o)
        {
            var node = new JsonNode_Object();
            foreach (var p in o.Properties()) node[p.Name] = Convert(p.Value);
            return node;
        }
        if (token is JArray a)
        {
            var node = new JsonNode_Array();
            node.AddRange(a.Select(Convert));
            return node;
        }
        var v = (JValue)token;
        return new JsonNode_Value(v.Value == null ? "null" : v.Value is bool b ? (b ? "true" : "false") : System.Convert.ToString(v.Value, CultureInfo.InvariantCulture));
    }
}
