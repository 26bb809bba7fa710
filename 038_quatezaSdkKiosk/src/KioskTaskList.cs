using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// Polymorphic list of tasks. Each task is preceded by a type id that picks the class to create
    /// on read.
    /// </summary>
    public class KioskTaskList : SerializableKioskObject
    {
        public const int TaskTypeSignature = 1;
        public const int TaskTypeReadAgreement = 2;
        public const int TaskTypeFormFill = 3;

        public List<KioskTask> Tasks = new List<KioskTask>();

        public KioskTaskList()
        {
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            if (Tasks == null)
            {
                Tasks = new List<KioskTask>();
            }

            dataTypeList.Add(new SignedInt32DataType(Tasks.Count));
            foreach (KioskTask task in Tasks)
            {
                if (task is KioskSignatureField)
                {
                    dataTypeList.Add(new SignedInt32DataType(TaskTypeSignature));
                }
                else if (task is KioskReadAgreementTask)
                {
                    dataTypeList.Add(new SignedInt32DataType(TaskTypeReadAgreement));
                }
                else if (task is KioskFormFillTask)
                {
                    dataTypeList.Add(new SignedInt32DataType(TaskTypeFormFill));
                }
                else
                {
                    throw new ApplicationException("Unknown task type");
                }

                task.SerializeTo(dataTypeList);
            }
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Tasks = new List<KioskTask>();

            int nTasks = (int)dataTypeList[startIdx].GetValue();
            startIdx++;
            for (int i = 0; i < nTasks; i++)
            {
                KioskTask task;
                switch ((int)dataTypeList[startIdx].GetValue())
                {
                    case TaskTypeSignature:
                        task = new KioskSignatureField();
                        break;
                    case TaskTypeReadAgreement:
                        task = new KioskReadAgreementTask();
                        break;
                    case TaskTypeFormFill:
                        task = new KioskFormFillTask();
                        break;
                    default:
                        throw new ApplicationException("Unknown task type");
                }

                startIdx = task.DeserializeFrom(dataTypeList, startIdx + 1);
                Tasks.Add(task);
            }

            return startIdx;
        }
    }
}
