using System;
using System.Collections.Generic;
using System.IO;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions;

namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Content
{
    public partial class BoolDataType : DataType
    {
        /* 2 bytes type id, 2 short value */
        public static int TypeLength = 4;

        /// <summary>
        /// Deserialisiert die Daten aus dem Bytearray.
        /// </summary>
        /// <param name="data">Daten.</param>
        /// <param name="startIdx">Startposition.</param>
        protected override int InitWithBytes( byte[] data, int startIdx )
        {
            Value = BitConverter.ToInt16( data, startIdx + 2 ) == 1;
            return TypeLength;
        }

        /// <summary>
        /// Serialisiert die enthalten Daten in ein Bytearray.
        /// </summary>
        /// <returns>Serialisierte Daten.</returns>
        public override byte[] ToBytes()
        {
            using ( MemoryStream ms = new MemoryStream() )
            using ( BinaryWriter bw = new BinaryWriter( ms ) )
            {
                bw.Write( (Int16)DataType.TypeBool );
                bw.Write( (Boolean)Value ? (Int16)1 : (Int16)0 );
                return ms.ToArray();
            }
        }
    }

    public partial class ByteArrayDataType : DataType
    {
        /* 2 bytes type id, 4 bytes length */
        public const int TypeHeaderLength = 2 + 4;

        /// <summary>
        /// Deserialisiert die Daten aus dem Bytearray.
        /// </summary>
        /// <param name="data">Daten.</param>
        /// <param name="startIdx">Startposition.</param>
        protected override int InitWithBytes( byte[] data, int startIdx )
        {
            int byteArrayLength = BitConverter.ToInt32( data, startIdx + 2 );
            Value = new byte[byteArrayLength];
            try
            {
                Array.Copy( data, startIdx + TypeHeaderLength, (byte[])Value, 0, byteArrayLength );
            }
            catch ( Exception e )
            {
                throw new SignificantTransportProtocolException( string.Format( 
                    StringResourceCache.GetCachedString( -1440465337 ),
                    data.Length, startIdx, byteArrayLength ), e );
            }
            return TypeHeaderLength + byteArrayLength;
        }

        /// <summary>
        /// Serialisiert die enthalten Daten in ein Bytearray.
        /// </summary>
        /// <returns>Serialisierte Daten.</returns>
        public override byte[] ToBytes()
        {
            using ( MemoryStream ms = new MemoryStream() )
            using ( BinaryWriter bw = new BinaryWriter( ms ) )
            {
                bw.Write( (Int16)DataType.TypeByteArray );
                bw.Write( ((byte[])Value).Length );
                bw.Write( (byte[])Value );
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// PayloadType ist die Basisimplementation für die
    /// einzelnen Datentypen die über die ChannelPacket's
    /// ausgetauscht werden können.
    /// </summary>
    public abstract class DataType : SerializableObject
    {
        // Definition der Konstanten
        public const byte TypeVoid = 0;
        public const byte TypeSignedInt32 = 1;
        public const byte TypeUtf8String = 2;
        public const byte TypeByteArray = 3;
        public const byte TypeBool = 4;
        public const byte TypeSignedFloat64 = 5;
        public const byte TypeZlibCompressedByteArray = 6;
        public const byte TypeSignedInt8 = 7;
        public const byte TypeDictionary = 8;
        public const byte TypeSignedInt16 = 9;
        public const byte TypeSignedInt64 = 10;

        // Enthaltene Daten, können von diesen Typen auch in
        // andere Typen konvertiert werden.
        protected Object Value;
        
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DataType"/> Klasse
        /// von einem Bytearray.
        /// </summary>
        /// <param name="data">Inhalt des Typen.</param>
        /// <param name="startIdx">Startposition im Array.</param>
        /// <param name="expectedTypeId">Der zu erwartende TypeId.</param>
        protected DataType(byte[] data, int startIdx, byte expectedTypeId)
            : base( data, startIdx, expectedTypeId )
        {
            CheckEndianness();
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DataType"/> Klasse.
        /// </summary>
        /// <param name="value">Der Wert.</param>
        protected DataType( object value )
        {
            CheckEndianness();
            Value = value;
        }

        /// <summary>
        /// Deserialisiert Datenbytes und erstellt daraus einen der Datentypen
        /// </summary>
        /// <param name="data">Die die enthaltenen Bytes.</param>
        /// <param name="startIdx">Startposition in den Bytes.</param>
        /// <returns>Der deserialisierte Datentyp.</returns>
        public static DataType FromBytes( byte[] data, int startIdx )
        {
            byte typeid = (byte)BitConverter.ToInt16( data, startIdx );
            switch ( typeid )
            {
                case TypeVoid:
                    return new VoidDataType( data, startIdx );
                case TypeByteArray:
                    return new ByteArrayDataType( data, startIdx );
                case TypeSignedInt32:
                    return new SignedInt32DataType( data, startIdx );
                case TypeUtf8String:
                    return new Utf8StringDataType( data, startIdx );
                case TypeBool:
                    return new BoolDataType( data, startIdx );
                case TypeSignedFloat64:
                    return new SignedFloat64DataType( data, startIdx );
                case TypeZlibCompressedByteArray:
                    return new ZlibCompressedByteArrayDataType( data, startIdx );
                case TypeSignedInt8:
                    return new SignedInt8DataType( data, startIdx );
                case TypeDictionary:
                    return new DictionaryDataType<DataType, DataType>( data, startIdx );
                case TypeSignedInt16:
                    return new SignedInt16DataType( data, startIdx );
                case TypeSignedInt64:
                    return new SignedInt64DataType( data, startIdx );
                default:
                    throw new SignificantTransportProtocolException( string.Format(
                        StringResourceCache.GetCachedString( -1440465004 ), typeid ) );
            }
        }

        /// <summary>
        /// Die Implementation dieser Methode verlässt sich auf das little endian byteformat
        /// der diese Session (Konvertierungsmethode). Deshalb wird hier die entsprechende Hardwareeinstellung überprüft.
        /// </summary>
        private static void CheckEndianness()
        {
            if ( !BitConverter.IsLittleEndian )
            {
                throw new SignificantTransportProtocolException( 
                    StringResourceCache.GetCachedString( -1440464899 ) );
            }
        }

        /// <summary>
        /// Zurückgeben der enthaltenen Daten.
        /// </summary>
        /// <returns>Enthaltene Daten.</returns>
        public Object GetValue()
        {
            return Value;
        }
    }

    public partial class DictionaryDataType<TK, TV> : DataType
        where TK : DataType
        where TV : DataType
    {
        /// <summary>
        /// Decodiert alle Bytes in die einzelnen Schlüssel/Wert Paare deren Forderung es ist beide auch wieder Zulässige
        /// STP Typen sind. Ggf. ist man veranlasst verschachtelte Dictionaries zu benutzen.
        /// </summary>
        /// <param name="data">Die Bytes welche die enthaltenen Daten repräsentieren.</param>
        /// <param name="startIdx">Startposition in dem byte-Array.</param>
        protected override int InitWithBytes( byte[] data, int startIdx )
        {
            Dictionary<TK, TV> ret = new Dictionary<TK, TV>();

            int localIdx = 2;
            int pairLen = BitConverter.ToInt32( data, startIdx + localIdx );
            localIdx += 4;
            try
            {
                for ( int i = 0; i < pairLen; i++ )
                {
                    int keyLen = BitConverter.ToInt32( data, startIdx + localIdx );
                    localIdx += 4;
                    byte[] keyBytes = new byte[keyLen];
                    Array.Copy( data, startIdx + localIdx, keyBytes, 0, keyLen );
                    TK tkVal = (TK)DataType.FromBytes( keyBytes, 0 );
                    localIdx += keyLen;
                    int valLen = BitConverter.ToInt32( data, startIdx + localIdx );
                    localIdx += 4;
                    byte[] valBytes = new byte[valLen];
                    Array.Copy( data, startIdx + localIdx, valBytes, 0, valLen );
                    TV tvVal = (TV)DataType.FromBytes( valBytes, 0 );
                    localIdx += valLen;
                    ret.Add( tkVal, tvVal );
                }
            }
            catch ( Exception e )
            {
                throw new SignificantTransportProtocolException( string.Format( 
                    StringResourceCache.GetCachedString( -1440465337 ), 
                    data.Length, startIdx, localIdx ), e );
            }
            Value = ret;
            return localIdx;
        }

        /// <summary>
        /// Serialisiert jedes der enthaltenen (Key, Value) Paare separat.
        /// </summary>
        /// <returns>Die serialisierten Daten als Bytearray.</returns>
        public override byte[] ToBytes()
        {
            using ( MemoryStream ms = new MemoryStream() )
            using ( BinaryWriter bw = new BinaryWriter( ms ) )
            {
                IDictionary<TK, TV> cast = Value as IDictionary<TK, TV>;
                bw.Write( (Int16)DataType.TypeDictionary );
                bw.Write( cast == null ? 0 : cast.Count );
                if ( cast != null && cast.Count > 0 )
                {
                    foreach ( KeyValuePair<TK, TV> pair in cast )
                    {
                        byte[] pkey = pair.Key.ToBytes();
                        bw.Write( pkey.Length );
                        bw.Write( pkey );
                        byte[] pval = pair.Value.ToBytes();
                        bw.Write( pval.Length );
                        bw.Write( pval );
                    }
                }
                return ms.ToArray();
            }
        }
    }

    public class Message : SerializableObject
    {
        /* 2 bytes type id, 4 bytes payload count*/
        public const int TypeHeaderLength = 2 + 4;

        // Methodennamen
        public const Int16 MessageMethod = -1;
        public const Int16 MessageMethodResult = -2;
        public const Int16 MessageException = -3;
        public const Int16 MessageEvent = -4;
        public const Int16 MessageHandshake = -5;

        // Typ der die auch in der Nachricht id enthalten ist - wird bei außerhalb durch eine Klasse gesetzt
        private readonly Int16 typeId;
        // Die Liste der Datentypen die in der Nachricht enthalten sind.
        private readonly List<DataType> content = new List<DataType>();

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="Message"/> Klasse.
        /// </summary>
        /// <param name="data">Bytearray aus dem der Typ deserialisert werden soll.</param>
        /// <param name="startIdx">Index im Bytearray bei dem die Deserialisierung gestartet werden soll.</param>
        /// <param name="expectedTypeId"></param>
        public Message( byte[] data, int startIdx, Int16 expectedTypeId )
            : base( data, startIdx, expectedTypeId )
        {
            typeId = expectedTypeId;
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="Message"/> Klasse.
        /// </summary>
        /// <param name="content">Eine Liste die serialisiert werden soll - kann beliebig gemischt sein.</param>
        /// <param name="typeId"></param>
        public Message( IEnumerable<DataType> content, Int16 typeId )
        {
            this.content = new List<DataType>( content );
            this.typeId = typeId;
        }

        /// <summary>
        /// Gibt die enthaltenen Daten zurück.
        /// </summary>
        /// <returns>Die Daten.</returns>
        public List<DataType> Content
        {
            get { return content; }
        }

        /// <summary>
        /// Gibt die Id des Typen zurück - wird bei außerhalb dieser Klasse gesetzt.
        /// </summary>
        /// <returns>Die Id des Typs.</returns>
        public Int16 GetTypeId()
        {
            return typeId;
        }

        /// <summary>
        /// Deserialisierung der Packetliste - erlaubt größere Datenmengen als 64kB.
        /// </summary>
        /// <param name="data">Die Daten.</param>
        /// <param name="startIdx">Startwert im Array.</param>
        protected override int InitWithBytes( byte[] data, int startIdx )
        {
            try
            {
                int payloadCount = BitConverter.ToInt32( data, startIdx + 2 );
                int tempscan = startIdx + 2 + 4;
                int currentCount = 0;
                while ( currentCount < payloadCount )
                {
                    DataType currentPayloadEntry;
                    try
                    {
                        currentPayloadEntry = DataType.FromBytes( data, tempscan );
                    }
                    catch ( Exception ex )
                    {
                        throw new SignificantTransportProtocolMessageParseException( string.Format(
                            StringResourceCache.GetCachedString( -1440465107 ),
                            content.Count + 1, tempscan, data.Length, startIdx, payloadCount ), ex );
                    }
                    tempscan += currentPayloadEntry.OriginalLength;
                    content.Add( currentPayloadEntry );
                    currentCount++;
                }
                return tempscan - startIdx;
            }
            catch ( Exception e )
            {
                throw new SignificantTransportProtocolMessageParseException(
                    StringResourceCache.GetCachedString( -1440465068 ), e );
            }
        }

        /// <summary>
        /// Serialisierung der Packetliste - erlaubt größere Datenmengen als 64kB.
        /// </summary>
        /// <returns>Bytedaten.</returns>
        public override byte[] ToBytes()
        {
            List<byte[]> newContent = new List<byte[]>();
            foreach ( DataType dt in content )
            {
                byte[] payload = dt.ToBytes();
                newContent.Add( payload );
            }
            using ( MemoryStream ms = new MemoryStream() )
            using ( BinaryWriter bw = new BinaryWriter( ms ) )
            {
                bw.Write( typeId );
                bw.Write( content.Count );
                foreach ( byte[] iter in newContent )
                {
                    bw.Write( iter );
                }
                return ms.ToArray();
            }
        }
    }

    public abstract partial class SerializableObject
    {
        // Die Länge die das durch die methode <see cref="FromBytes"/> consumed hat.
        private int originalLength;

        /// <summary>
        /// Die Methode die von den abgeleiteten Implementiert wird, um sich zu serialisieren.
        /// </summary>
        /// <param name="data">Das Bytearray von dem serialisiert werden soll.</param>
        /// <param name="startIdx">Startposition ab der im Bytearray gelesen werden soll.</param>
        /// <returns>consumed length for the object to read the data from the byte arry.</returns>
        protected abstract int InitWithBytes( byte[] data, int startIdx );

        /// <summary>
        /// Wird von den abgeleiteten Klassen implementiert, um die Objektdaten in einem winbyte
        /// kompatiblem Array zu schreiben.
        /// </summary>
        /// <returns> Das serialisierte Objekt als Bytearray.</returns>
        public abstract byte[] ToBytes();

        protected SerializableObject()
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SerializableObject"/> Klasse
        /// von einem Bytearray.
        /// </summary>
        /// <param name="data">Inhalt des Typen.</param>
        /// <param name="startIdx">Startposition im Array.</param>
        /// <param name="expectedTypeId">Der erwartete Typ (kontrollstelle).</param>
        protected SerializableObject( byte[] data, int startIdx, Int16 expectedTypeId )
        {
            Int16 typeid = BitConverter.ToInt16( data, startIdx );
            if ( typeid != expectedTypeId )
            {
                throw new ArgumentException( string.Format(
                    StringResourceCache.GetCachedString( -1440466762 ),
                    typeid, expectedTypeId ) );
            }
            OriginalLength = InitWithBytes( data, startIdx );
        }

        /// <summary>
        /// Gibt die Länge (ursprunglich deserialisierten Objekt) zurück.
        /// </summary>
        public int OriginalLength
        {
            get { return originalLength; }
            protected set { originalLength = value; }
        }

        /// <summary>
        /// Errechnet die erwartete Länge der serialisierten Version des Objekts.
        /// </summary>
        /// <returns>Die erwartete Länge.</returns>
        public int GetByteLength()
        {
            long len = ToBytes().Length;
            if ( len > Int32.MaxValue )
            {
                throw new SignificantTransportProtocolException( string.Format(
                    StringResourceCache.GetCachedString( -1440466700 ), len, Int32.MaxValue ) );
            }
            return (int)len;
        }
    }

    /// <summary>
    /// Liste aller serialisierten Typen/Objekte. Ist eine Degenerierung einer
    /// unspezifizierten Zusammenstellung von Objektingaben.
    /// </summary>
    public abstract partial class SerializableObjectList : SerializableObject
    {
        private Int16 typeId;

        /// <summary>
        /// Serialisiert die Gesamtnachricht.
        /// </summary>
        /// <param name="dataTypeList">Die Bekommt eine Liste die zuvor aus den Subobjecten
        /// und des <see cref="TypeId"/>'s generiert wurde. Wird verwendet um mit <see cref="ToBytes"/> etwas sinnvolles
        /// auszugeben.
        /// </param>
        public abstract void SerializeTo( List<DataType> dataTypeList );

        /// <summary>
        /// Deserialisiert die Gesamtnachricht.
        /// </summary>
        /// <param name="dataTypeList">Kann als Rückgabe der Methode <see cref="DataType.FromBytes"/> als
        /// Aggregation aufgefasst werden.</param>
        /// <param name="startIdx">Der aktuelle Index in der Liste.</param>
        /// <returns>Die verbrauchte Anzahl an serialisierten Objekten.</returns>
        public abstract int DeserializeFrom( List<DataType> dataTypeList, int startIdx );

        protected SerializableObjectList()
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SerializableObjectList"/> Klasse
        /// von einem Bytearray. Der Typeid wird hierbei noch von der <see cref="DataType"/> Klasse
        /// errechnet, da an der ersten Stelle noch der Verweis auf die genauere Serialisierung eingetragen wird.
        /// Dafür wird der Typeid-Typ benutzt (<see cref="SignedInt16DataType.TypeLength"/>).
        /// </summary>
        /// <param name="data">Inhalt des Typen.</param>
        /// <param name="startIdx">Startposition im Array.</param>
        /// <param name="expectedTypeId">Der erwartete Typ (kontrollstelle).</param>
        protected SerializableObjectList( byte[] data, int startIdx, Int16 expectedTypeId )
        {
            SignedInt16DataType idRead = new SignedInt16DataType( data, startIdx );
            startIdx += idRead.OriginalLength;
            TypeId = (Int16)idRead.GetValue();
            if ( TypeId != expectedTypeId )
            {
                throw new ArgumentException( string.Format(
                    StringResourceCache.GetCachedString( -1440466762 ),
                    typeId, expectedTypeId ) );
            }
            OriginalLength = (InitWithBytes( data, startIdx ) + idRead.OriginalLength);
        }

        /// <summary>
        /// Id für den Gesamttyp der eine Liste von beliebigen <see cref="DataType"/>'s sein kann.
        /// </summary>
        public Int16 TypeId
        {
            get { return typeId; }
            protected set { typeId = value; }
        }

        /// <summary>
        /// Verwendet die <see cref="DataType.FromBytes"/> Methode und stellt diese der
        /// <see cref="DeserializeFrom"/> für weitere Verarbeitung zur Verfügung.
        /// </summary>
        /// <param name="data">Vom Socket gelesenen Daten.</param>
        /// <param name="startIdx">Index im Array.</param>
        /// <returns>Objektgröße wegen rekursivem <see cref="OriginalLength"/> Aufruftbedarf im Konstruktor.</returns>
        protected override int InitWithBytes( byte[] data, int startIdx )
        {
            List<DataType> list = new List<DataType>();
            int pos = startIdx;
            while ( pos < data.Length )
            {
                DataType dt = DataType.FromBytes( data, pos );
                pos += dt.OriginalLength;
                list.Add( dt );
            }
            DeserializeFrom( list, 0 );
            return pos - startIdx;
        }

        /// <summary>
        /// Verwendet die <see cref="SerializeTo"/> Methode und stellt diese der
        /// <see cref="DataType"/> Serialisierung für weitere Verarbeitung zur Verfügung.
        /// </summary>
        /// <returns>Die zu serialisierenden Daten.</returns>
        public override byte[] ToBytes()
        {
            List<DataType> serialisable = new List<DataType>() {new SignedInt16DataType( TypeId )};
            SerializeTo( serialisable );

            using ( MemoryStream ms = new MemoryStream() )
            using ( BinaryWriter ws = new BinaryWriter( ms ) )
            {
                foreach ( DataType current in serialisable )
                {
                    ws.Write( current.ToBytes() );
                }
                return ms.ToArray();
            }
        }
    }

    public partial class SignedFloat64DataType : DataType
    {
        /* 2 bytes type id, 8 bytes double */
        public static int TypeLength = 2 + 8;

        /// <summary>
        /// Deserialisiert die Daten aus dem Bytearray.
        /// </summary>
        /// <param name="data">Daten.</param>
        /// <param name="startIdx">Startposition.</param>
        protected override int InitWithBytes( byte[] data, int startIdx )
        {
            Value = BitConverter.ToDouble( data, startIdx + 2 );
            return TypeLength;
        }

        /// <summary>
        /// Serialisiert die enthalten Daten in ein Bytearray.
        /// </summary>
        /// <returns>Serialisierte Daten.</returns>
        public override byte[] ToBytes()
        {
            using ( MemoryStream ms = new MemoryStream() )
            using ( BinaryWriter bw = new BinaryWriter( ms ) )
            {
                bw.Write( (Int16)DataType.TypeSignedFloat64 );
                bw.Write( BitConverter.GetBytes( (double)Value ) );
                return ms.ToArray();
            }
        }
    }

    public partial class SignedInt16DataType : DataType
    {
        /* 2 bytes type id, 2 bytes short */
        public static int TypeLength = 4;

        /// <summary>
        /// Deserialisiert die Daten aus dem Bytearray.
        /// </summary>
        /// <param name="data">Daten.</param>
        /// <param name="startIdx">Startposition.</param>
        protected override int InitWithBytes( byte[] data, int startIdx )
        {
            Value = BitConverter.ToInt16( data, startIdx + 2 );
            return TypeLength;
        }

        /// <summary>
        /// Serialisiert die enthalten Daten in ein Bytearray.
        /// </summary>
        /// <returns>Serialisierte Daten.</returns>
        public override byte[] ToBytes()
        {
            using ( MemoryStream ms = new MemoryStream() )
            using ( BinaryWriter bw = new BinaryWriter( ms ) )
            {
                bw.Write( (Int16)DataType.TypeSignedInt16 );
                bw.Write( BitConverter.GetBytes( (short)Value ) );
                return ms.ToArray();
            }
        }
    }

    public partial class SignedInt32DataType : DataType
    {
        /* 2 bytes type id, 4 bytes int*/
        public static int TypeLength = 2 + 4;

        /// <summary>
        /// Deserialisiert die Daten aus dem Bytearray.
        /// </summary>
        /// <param name="data">Daten.</param>
        /// <param name="startIdx">Startposition.</param>
        protected override int InitWithBytes( byte[] data, int startIdx )
        {
            Value = BitConverter.ToInt32( data, startIdx + 2 );
            return TypeLength;
        }

        /// <summary>
        /// Serialisiert die enthalten Daten in ein Bytearray.
        /// </summary>
        /// <returns>Serialisierte Daten.</returns>
        public override byte[] ToBytes()
        {
            using ( MemoryStream ms = new MemoryStream() )
            using ( BinaryWriter bw = new BinaryWriter( ms ) )
            {
                bw.Write( (Int16)DataType.TypeSignedInt32 );
                bw.Write( BitConverter.GetBytes( (int)Value ) );
                return ms.ToArray();
            }
        }
    }
}
