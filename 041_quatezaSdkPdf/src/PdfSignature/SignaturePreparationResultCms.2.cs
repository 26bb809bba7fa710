/*
 * Holds a prepared signature container as bytes and round-trips it through .NET serialization
 * under the key Data.
 */
using System;
using System.Runtime.Serialization;

namespace quateza.Sdk.Pdf.PdfSignature;

public class SignaturePreparationResultCms : SignatureSerializationData
{
    /// <summary>
    /// The base reads its own entries first; GetValue throws if the Data key is absent.
    /// </summary>
    public SignaturePreparationResultCms(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        Data = (Byte[])info.GetValue("Data", typeof(byte[]));
    }

    /// <summary>
    /// The prepared signature container
    /// </summary>
    public byte[] Data { get; set; }

    /// <summary>
    /// Writes the one entry the constructor reads back.
    /// </summary>
    protected override void AddObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("Data", Data);
    }
}
