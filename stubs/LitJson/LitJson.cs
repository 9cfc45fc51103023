// Stand-in for LitJson (not served as a package here): JsonMapper.ToObject and JsonData,
// handing the parsing on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        readonly JToken _token;
        internal JsonData(JToken token) { _token = token; }
        public int Count => _token is JContainer c ? c.Count : 0;
        public JsonData this[int index] => new JsonData(_token[index]);
        public JsonData this[string key] => new JsonData(_token[key]);
        public override string ToString() => _token is JValue v ? System.Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture) : _token.ToString();
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json) => new JsonData(JToken.Parse(json));
    }
}
