/*
 * Fills a UserPreferences from the whole JSON object first and then applies the portfolio
 * fallback, so the fallback sees both ids as the payload gave them.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelsaVan.Classes;

namespace BelsaVan.Utilities
{
    /// <summary>
    /// Reads UserPreferences, taking the obsolete "defaultPortfolioID" as DefaultCollectionID when
    /// the payload has no "defaultCollectionID". Writing is left to the default serializer.
    /// </summary>
    public class JsonPortfolioToCollectionConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(UserPreferences);
        }

        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var jObject = JObject.Load(reader);
            // Reuses the object the serializer passes in when it is a UserPreferences, so
            // properties missing from the payload keep their current values.
            var preferences = existingValue as UserPreferences ?? new UserPreferences();
            using (var objectReader = jObject.CreateReader())
            {
                serializer.Populate(objectReader, preferences);
            }

#pragma warning disable 612
            // Only a missing id is filled: with defaultCollectionID 7 and defaultPortfolioID 3 the
            // result keeps 7, and with only portfolio 3 it becomes 3.
            if (preferences.DefaultCollectionID == null && preferences.DefaultPortfolioID != null)
            {
                preferences.DefaultCollectionID = preferences.DefaultPortfolioID;
            }
#pragma warning restore 612

            return preferences;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
