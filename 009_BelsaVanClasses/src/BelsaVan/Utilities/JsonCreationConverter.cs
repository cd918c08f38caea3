using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelsaVan.Utilities
{
    /// <summary>
    /// Reads an object by letting the subclass pick the instance to create from the JSON, then
    /// populating it. Writing is left to the default serializer.
    /// </summary>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jObject);

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var jObject = JObject.Load(reader);
            var target = Create(objectType, jObject);
            using (var objectReader = jObject.CreateReader())
            {
                serializer.Populate(objectReader, target);
            }

            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
