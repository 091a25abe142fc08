// Stand-in for JsonFx (JsonFx.Json): only what the game calls, handed on to System.Text.Json.
using System.Text.Json;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        /// <summary>Reads JSON into T, public fields included.</summary>
        public static T Deserialize<T>(string value)
        {
            return JsonSerializer.Deserialize<T>(value, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
