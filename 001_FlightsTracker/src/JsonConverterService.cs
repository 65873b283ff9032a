/*
 * Implements IJsonConverterService by passing values straight to Newtonsoft.Json's JsonConvert
 * with its default settings.
 */
using Newtonsoft.Json;

namespace FlightsTracker
{
    public class JsonConverterService : IJsonConverterService
    {
        public string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public T DeserializeObject<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
