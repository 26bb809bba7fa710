using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// Base of the tasks of a document: name, state and whether it must be done. Subclasses append
    /// their own slots after these.
    /// </summary>
    public abstract class KioskTask : SerializableKioskObject
    {
        /// <summary>
        /// Language key of the texts that hold for every language.
        /// </summary>
        public const string INVARIANT_CULTURE = "";

        public enum TaskStateEnum
        {
            Open = 0,
            Completed = 1,
        }

        private string _name;
        private TaskStateEnum _taskState;
        private bool _isRequired;

        protected KioskTask()
        {
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public TaskStateEnum TaskState
        {
            get { return _taskState; }
            set { _taskState = value; }
        }

        public bool IsRequired
        {
            get { return _isRequired; }
            set { _isRequired = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new Utf8StringDataType(Name ?? string.Empty));
            dataTypeList.Add(new SignedInt32DataType((int)TaskState));
            dataTypeList.Add(new BoolDataType(IsRequired));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Name = (string)dataTypeList[startIdx].GetValue();
            TaskState = (TaskStateEnum)(int)dataTypeList[startIdx + 1].GetValue();
            IsRequired = (bool)dataTypeList[startIdx + 2].GetValue();
            return startIdx + 3;
        }
    }
}
