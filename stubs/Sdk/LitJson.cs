// Stand-in for the JSON reader bundled with the Fyber plugin (FyberPlugin.LitJson): it hands on
// to the LitJson package.
namespace FyberPlugin.LitJson
{
    public static class JsonMapper
    {
        public static global::LitJson.JsonData ToObject(string json)
        {
            return global::LitJson.JsonMapper.ToObject(json);
        }
    }
}
