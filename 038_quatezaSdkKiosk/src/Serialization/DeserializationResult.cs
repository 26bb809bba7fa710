/*
 * Pairs a deserialized value with the index just past its consumed elements.
 */
namespace quateza.Sdk.Kiosk.Serialization
{
    public class DeserializationResult<T>
    {
        public int NextIndex;
        public T Result;

        public DeserializationResult ()
        {
        }
    }
}
