using System.Text.Json;

namespace DravoVel.Framework
{
    /// <summary>
    /// JSON 序列化帮助类 (System.Text.Json)
    /// </summary>
    public static class JsonSerializeAssist
    {
        public static string SerializeByJsonNet<T>(this T obj, JsonSerializerOptions options = null)
        {
            return JsonSerializer.Serialize(obj, options);
        }

        public static T DeserializeByJsonNet<T>(this string json, JsonSerializerOptions options = null)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
