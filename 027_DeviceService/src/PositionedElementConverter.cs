/*
 * Reads JSON into the right concrete PositionedElement_v1 subclass by checking a type-name
 * property, then lets the serializer fill that instance from the same object. Six names are
 * recognised, and a missing or unknown name throws. Writing falls back to the serializer's default
 * behaviour because CanWrite is false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using quateza.DeviceService.DataTypes.Types.DocView;

public sealed class PositionedElementConverter : JsonConverter<PositionedElement_v1>
{
    public override bool CanRead
    {
        get { return true; }
    }

    public override PositionedElement_v1 ReadJson(JsonReader reader, Type objectType, PositionedElement_v1 existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
            return null;
        // JObject.Load consumes the reader, so the later Populate reads from a new reader over the
        // loaded object.
        var jo = JObject.Load(reader);
        // A missing property gives null, which matches none of the names and so ends in the
        // exception below.
        var value = jo[StringResolver.Resolve(-135348198)]?.Value<string>();
        PositionedElement_v1 target;

        if (value == StringResolver.Resolve(-135347729))
            target = new SignatureField_v1();
        else if (value == StringResolver.Resolve(-135347721))
            target = new CheckBox_v1();
        else if (value == StringResolver.Resolve(-135347771))
            target = new RadioButton_v1();
        else if (value == StringResolver.Resolve(-135347794))
            target = new TextBox_v1();
        else if (value == StringResolver.Resolve(-135347777))
            target = new ComboBox_v1();
        else if (value == StringResolver.Resolve(-135347827))
            target = new ListBox_v1();
        else
            throw new Exception(StringResolver.Resolve(-135347814) + value + StringResolver.Resolve(-135337146));

        serializer.Populate(jo.CreateReader(), target);
        return target;
    }

    public override bool CanWrite
    {
        get { return false; }
    }

    public override void WriteJson(JsonWriter writer, PositionedElement_v1 value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }
}
