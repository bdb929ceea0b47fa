/*
 * String extension methods over System.Text.Json: serialize any object, and deserialize with any
 * failure turned into default.
 */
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

        /// <summary>
        /// 反序列化失败（空串、格式错误）时返回 default
        /// </summary>
        public static T DeserializeByJsonNet<T>(this string json, JsonSerializerOptions options = null)
        {
            try
            {
                // Every exception yields default, for example null for a class and 0 for an int,
                // so a bad payload and a JSON null look the same to the caller.
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (Exception)
            {
                return default;
            }
        }
    }
}
