/*
 * Turns any object into a string, and a string back into a caller-chosen type T.
 */
namespace FlightsTracker
{
    public interface IJsonConverterService
    {
        string SerializeObject(object value);
        T DeserializeObject<T>(string value);
    }
}
