// Stand-in for Simple.OData.Client's reading of OData v4 JSON answers, written from this app's
// calls: the collection envelope and the Edm.Duration text form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Newtonsoft.Json;

namespace Simple.OData.Client
{
    /// <summary>
    /// A collection answer: the entries in "value", the next page's address when the service pages.
    /// Other annotations (@odata.context ...) are skipped.
    /// </summary>
    internal sealed class ODataFeed<T>
    {
        [JsonProperty("value")]
        public List<T> Value { get; set; }

        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
    }

    /// <summary>
    /// Reads Edm.Duration values ("PT17H30M") into TimeSpan; the "17:30:00" form is read too.
    /// </summary>
    internal sealed class DurationConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(TimeSpan) || objectType == typeof(TimeSpan?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var text = Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
            return text.StartsWith("P", StringComparison.Ordinal) || text.StartsWith("-P", StringComparison.Ordinal)
                ? XmlConvert.ToTimeSpan(text)
                : TimeSpan.Parse(text, CultureInfo.InvariantCulture);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
