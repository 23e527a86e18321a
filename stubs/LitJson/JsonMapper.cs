// Stand-in for LitJson.JsonMapper: writes an object as JSON by handing it on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
    }
}
