/*
 * Pairs a current value with an original in readonly fields that JsonProperty includes in JSON;
 * the one-argument constructor leaves Original at default(T).
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class ItemRecord<T>
    {
        [JsonProperty]
        public readonly T Current;
        [JsonProperty]
        public readonly T Original;

        public ItemRecord() { }

        public ItemRecord(T current)
        {
            Current = current;
        }

        public ItemRecord(T current, T original)
        {
            Current = current;
            Original = original;
        }
    }
}
