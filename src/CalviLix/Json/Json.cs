/*
 * Static helpers over Json.NET: they deserialize a string to a given type, serialize any object as
 * indented JSON and tell arrays apart by the first character.
 */
using Newtonsoft.Json;

namespace CalviLix.Json {
    public class Json
    {
        public static bool IsArray(string jsonString) { 
            // Leading whitespace before the bracket makes this return false.
            return jsonString.StartsWith("[");
        }
        public static T ToObject< T >(string jsonString) {
            return JsonConvert.DeserializeObject<T>(jsonString);
        }

        public static string FromObject(object obj) {
            JsonSerializerSettings jSettings = new JsonSerializerSettings();
            jSettings.Formatting = Formatting.Indented;

            return JsonConvert.SerializeObject(obj,jSettings);
        }
    }
}
