/*
 * Reads JSON into the concrete type TClass whatever type the property declares, so interface-typed
 * properties can be filled. CanConvert accepts every type, so it is attached per property through
 * JsonConverter attributes, and writing hands the value straight back to the serializer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DaldaFen.AldaRex.WebAPI.Models.Helpers
{
    public class SelectTypeJsonConverter<TClass> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
           JsonSerializer serializer)
        {
            return serializer.Deserialize<TClass>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value,
           JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
