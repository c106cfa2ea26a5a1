// Stand-in of LitJson (not served by the package registry): only the members the scripts call,
// the work handed on to Newtonsoft.Json.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static JsonData ToObject(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return new JsonData(JToken.ReadFrom(reader));
            }
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }

    public class JsonData
    {
        readonly JToken m_pcToken;

        internal JsonData(JToken token)
        {
            m_pcToken = token;
        }

        static JsonData Wrap(JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? null : new JsonData(token);
        }

        public JsonData this[int index] { get { return Wrap(((JArray)m_pcToken)[index]); } }

        public JsonData this[string key]
        {
            get
            {
                JToken token = ((JObject)m_pcToken)[key];
                if (token == null) throw new System.Collections.Generic.KeyNotFoundException(key);
                return Wrap(token);
            }
        }

        public int Count { get { return ((JContainer)m_pcToken).Count; } }

        /// <summary>
        /// Objects and arrays give their JSON text here, whereas LitJson's JsonData gives the fixed
        /// strings "JsonData object" and "JsonData array".
        /// </summary>
        public override string ToString()
        {
            JValue value = m_pcToken as JValue;
            if (value == null) return m_pcToken.ToString(Formatting.None);
            return System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
        }
    }
}
