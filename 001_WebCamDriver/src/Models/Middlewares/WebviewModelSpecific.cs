/*
 * Models a settings JSON document as System.Text.Json classes. Pan and tilt each hold a preset
 * speed range and a "resonants" list, both made of min/max pairs. A separate table maps each
 * diaphragm value to an F-number and ND pair. That table needs the custom converter below, because
 * its keys are property names inside an array of objects.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace WebCamDriver.Models.Middlewares
{
    public class WebviewModelSpecific
    {
        [JsonPropertyName("pan")]
        public PanTiltSpec Pan { get; set; }

        [JsonPropertyName("tilt")]
        public PanTiltSpec Tilt { get; set; }


        [JsonPropertyName("diaphragm2fno_nd")]
        [JsonConverter(typeof(DiaphragmToFnoNdCollectionConverter))]
        public Dictionary<int, FnoNdJsonPair> DiaphragmToFnoNdCombination { get; set; }
    }

    public class MinMaxValuePair
    {
        [JsonPropertyName("min")]
        public int Min { get; set; }

        [JsonPropertyName("max")]
        public int Max { get; set; }
    }

    public class PanTiltSpec
    {
        [JsonPropertyName("preset")]
        public PanTiltPresetSpec Preset { get; set; }

        [JsonPropertyName("resonants")]
        public List<MinMaxValuePair> Resonants { get; set; }
    }

    public class PanTiltPresetSpec
    {
        [JsonPropertyName("speed")]
        public MinMaxValuePair Speed { get; set; }
    }

    /// <summary>
    /// This class has no JSON name attributes; here the converter fills it, matching "fno" and "nd"
    /// in any letter case.
    /// </summary>
    public class FnoNdJsonPair
    {
        public double Fno { get; set; }
        public int Nd { get; set; }
    }

    /// <summary>
    /// Expects an array of objects whose keys are integer diaphragm values. For example, the
    /// element {"2": {"fno": 1.8, "nd": 0}} reads as key 2 with Fno 1.8 and Nd 0.
    /// </summary>
    public class DiaphragmToFnoNdCollectionConverter : JsonConverter<Dictionary<int, FnoNdJsonPair>>
    {
        public override Dictionary<int, FnoNdJsonPair> Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // Any other token, including a JSON null, gives null rather than an empty dictionary.
            // An object or array in its place is skipped whole, as the serializer requires.
            if (reader.TokenType != JsonTokenType.StartArray)
            {
                reader.Skip();
                return null;
            }

            var collection = new Dictionary<int, FnoNdJsonPair>();
            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndArray)
                {
                    break;
                }

                // Only property names are acted on, so the StartObject and EndObject tokens of
                // each array element are read past, and a key that is not an integer is skipped.
                if (reader.TokenType == JsonTokenType.PropertyName)
                {
                    if (int.TryParse(reader.GetString(), out int diaphragm))
                    {
                        var fnoNdCombination = new FnoNdJsonPair();
                        var fnoRead = false;
                        var ndRead = false;


                        while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
                        {
                            if (reader.TokenType == JsonTokenType.PropertyName)
                            {
                                var property = reader.GetString().ToLower();

                                if (reader.Read() && reader.TokenType == JsonTokenType.Number)
                                {
                                    // Both fields are read as decimals first. An ND such as 2.5
                                    // becomes the text "2.5", fails int.TryParse and leaves the
                                    // entry incomplete.
                                    if (reader.TryGetDecimal(out decimal value))
                                    {
                                        // The F-number is read as the number it is, 1.8 as 1.8;
                                        // the ND value only as a whole number.
                                        if (property == "fno")
                                        {
                                            fnoNdCombination.Fno = (double)value;
                                            fnoRead = true;
                                        }
                                        else if (property == "nd" && int.TryParse(value.ToString(), out int intVal))
                                        {
                                            fnoNdCombination.Nd = intVal;
                                            ndRead = true;
                                        }
                                    }
                                }
                            }
                        }

                        // An entry missing either field is left out rather than stored with a
                        // zero, and a diaphragm key seen twice makes Dictionary.Add throw.
                        if (fnoRead && ndRead)
                        {
                            collection.Add(diaphragm, fnoNdCombination);
                        }
                    }
                }
            }

            // The loop ends at EndArray with the reader on that token, where the serializer
            // expects a converter to stop; an empty array gives an empty dictionary.
            return collection;
        }

        public override void Write(
            Utf8JsonWriter writer,
            Dictionary<int, FnoNdJsonPair> value,
            JsonSerializerOptions options)
        {
        }
    }
}
