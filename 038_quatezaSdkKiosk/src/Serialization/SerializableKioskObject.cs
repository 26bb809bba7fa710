/*
 * Defines the base contract for kiosk objects that write themselves into an ordered list of typed
 * data elements and rebuild themselves from a start index, returning the index just past what they
 * consumed. Static helpers build on that contract. Collections are written as a count followed by
 * each item, single objects are read into a fresh instance, and cloning is a
 * serialize-then-deserialize round trip. Every reader depends on its writer producing elements in
 * exactly the order it consumes them.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization
{
    public abstract class SerializableKioskObject
    {
        public abstract void SerializeTo(List<DataType> dataTypeList);

        public abstract int DeserializeFrom(List<DataType> dataTypeList, int startIdx);

        public static void SerializeCollectionTo<T>(List<DataType> dataTypeList, List<T> collection)
            where T : SerializableKioskObject
        {
            // Null and empty collections both write a single zero count, so readers cannot tell
            // them apart.
            if (collection == null || collection.Count <= 0)
            {
                dataTypeList.Add(new SignedInt32DataType(0));
                return;
            }
            dataTypeList.Add(new SignedInt32DataType(collection.Count));
            foreach (var obj in collection)
            {
                obj.SerializeTo(dataTypeList);
            }
        }

        public static DeserializationResult<List<T>> DeserializeCollectionFrom<T>(List<DataType> dataTypeList, int startIdx)
            where T : SerializableKioskObject, new()
        {
            var count = (int) dataTypeList[startIdx].GetValue();
            var collection = new List<T>();
            startIdx++;
            for (var i = 0; i < count; i++)
            {
                var obj = new T();
                startIdx = obj.DeserializeFrom(dataTypeList, startIdx);
                collection.Add(obj);
            }
            return new DeserializationResult<List<T>>
            {
                Result = collection,
                NextIndex = startIdx
            };
        }

        public static T Clone<T>(T prototype)
            where T : SerializableKioskObject, new()
        {
            if (prototype == null)
            {
                return null;
            }
            // The copy holds only what the type's SerializeTo and DeserializeFrom carry; the
            // returned index is not needed here.
            var dataTypeList = prototype.Serialize();
            var newObj = new T();
            newObj.DeserializeFrom(dataTypeList, 0);
            return newObj;
        }

        public static DeserializationResult<T> Deserialize<T>(List<DataType> dataTypeList, int startIdx)
            where T : SerializableKioskObject, new()
        {
            var obj = new T();
            var nextIdx = obj.DeserializeFrom(dataTypeList, startIdx);
            return new DeserializationResult<T>
            {
                Result = obj,
                NextIndex = nextIdx
            };
        }

        public List<DataType> Serialize()
        {
            var dataTypeList = new List<DataType>();
            SerializeTo(dataTypeList);
            return dataTypeList;
        }
    }
}
