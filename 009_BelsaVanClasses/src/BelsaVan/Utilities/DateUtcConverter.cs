/*
 * Converts dates to UTC in both directions. ReadJson takes a DateTime or DateTimeOffset the reader
 * has already parsed, or else parses the text, and WriteJson formats through the same ToUtc step.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace BelsaVan.Utilities
{
    /// <summary>
    /// Reads and writes DateTime and DateTime? values as UTC (ISO 8601 with a trailing "Z").
    /// A value without a zone is taken as UTC already; null stays null.
    /// </summary>
    public class DateUtcConverter : JsonConverter
    {
        /// <summary>
        /// FFFFFFF drops trailing zeros, so 12:00:00.5 is written as 12:00:00.5Z, and a whole
        /// second is written with no fraction.
        /// </summary>
        private const string FORMAT = "yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'";

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                // A JSON null gives null for DateTime? but DateTime.MinValue for a plain DateTime.
                return objectType == typeof(DateTime?) ? (object)null : default(DateTime);
            }

            DateTime value;
            if (reader.Value is DateTime dateTime)
            {
                value = dateTime;
            }
            else if (reader.Value is DateTimeOffset dateTimeOffset)
            {
                value = dateTimeOffset.UtcDateTime;
            }
            else
            {
                // AssumeUniversal reads text without an offset as UTC, and AdjustToUniversal
                // converts text with one, so 10:00+02:00 becomes 08:00 UTC.
                value = DateTime.Parse(Convert.ToString(reader.Value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            }

            return ToUtc(value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteValue(ToUtc((DateTime)value).ToString(FORMAT, CultureInfo.InvariantCulture));
        }

        private static DateTime ToUtc(DateTime value)
        {
            // Unspecified is relabelled without moving the clock, Local is shifted by the
            // machine's time zone, and Utc stays as it is.
            return value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value.ToUniversalTime();
        }
    }
}
