/*
 * Converts enum values of type T to and from JSON. On input it accepts a member name in any case,
 * a number or a boolean. On output it prefers the member name and falls back to the number.
 * Dictionary keys are read through the same Read path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PCWidget.Utility;

public class CustomEnumConverter<T> : JsonConverter<T>
    where T : struct, Enum
{
    public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if(reader.TokenType == JsonTokenType.PropertyName ||
            reader.TokenType == JsonTokenType.String)
        {
            // Enum.TryParse also accepts numeric strings and comma-separated names. Any other
            // string falls through to the JsonException at the end.
            if(Enum.TryParse(reader.GetString(), true, out T v)) return v;
        }
        else if(reader.TokenType == JsonTokenType.Number)
        {
            // The number is not checked against defined members, so 99 reads as (T)99.
            return (T)Enum.ToObject(typeToConvert, reader.GetInt64());
        }
        else if( reader.TokenType is JsonTokenType.True or JsonTokenType.False &&
                typeToConvert.IsEnum)
        {
            return (T)Enum.ToObject(typeToConvert, reader.GetBoolean());
        }

        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        string? str = Enum.GetName(value);
        if (str == null)
        {
            // Enum.GetName gives null for a flags combination or an undefined number, so those
            // values are written as their integer.
            writer.WriteNumberValue(Convert.ToInt64(value));
        }
        else
        {
            writer.WriteStringValue(str);
        }
    }

    public override T ReadAsPropertyName(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return Read(ref reader, typeToConvert, options);
    }

    public override void WriteAsPropertyName(Utf8JsonWriter writer, [DisallowNull] T value, JsonSerializerOptions options)
    {
        writer.WritePropertyName(value.ToString());
    }
}
