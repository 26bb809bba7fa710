/*
 * Describes a named rectangular area and raises AreaClicked when OnClickedEvent is called, moving
 * the call onto the thread of the Sender control when needed. SerializeTo and DeserializeFrom
 * write and read ten values in one fixed order: the Area rectangle, Name, NeedsSignatureData and
 * the MappedArea rectangle. Tag, Sender and the event handlers are not in that list, so
 * DeserializeFrom does not restore them.
 */
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using System.Windows.Forms;

namespace quateza.Sdk.Biometric.Signature.Types
{
    public class ClickableArea : SerializableObjectList
    {
        private Rectangle area;

        private string name;

        private bool needsSignatureData;

        private object tag;

        /// <summary>
        /// Passed as the first event argument and, when it is a Control, used to marshal the event
        /// onto that control's thread.
        /// </summary>
        private object sender;

        private Rectangle mappedArea;

        public Rectangle Area
        {
            get { return this.area; }
            set { this.area = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public bool NeedsSignatureData
        {
            get { return this.needsSignatureData; }
            set { this.needsSignatureData = value; }
        }

        public object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        public Rectangle MappedArea
        {
            get { return this.mappedArea; }
            set { this.mappedArea = value; }
        }

        public object Sender
        {
            get { return this.sender; }
            set { this.sender = value; }
        }

        public event AreaClickedEvent AreaClicked;

        /// <summary>
        /// Raises the event with Sender and this area as arguments; it is called either directly or
        /// through Control.Invoke.
        /// </summary>
        private void InvokeClickedEvent()
        {
            if (AreaClicked != null)
                AreaClicked(Sender, this);
        }

        public void OnClickedEvent()
        {
            if (AreaClicked == null)
                return;

            // When Sender is a Control whose handle exists and which belongs to another thread,
            // Invoke runs the handlers synchronously on that thread; otherwise they run on the
            // caller's thread, including while the handle is not yet created.
            Control senderControl = Sender as Control;

            if (senderControl != null)
            {
                if (senderControl.IsHandleCreated && senderControl.InvokeRequired)
                {
                    senderControl.Invoke(new MethodInvoker(InvokeClickedEvent));
                    return;
                }
            }

            InvokeClickedEvent();
        }

        /// <summary>
        /// Appends in the order DeserializeFrom expects, and a null list is skipped by the
        /// null-conditional calls. A null Name is written as an empty string, so it is read back as
        /// empty rather than null.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new SignedInt32DataType(this.Area.X));
            dataTypeList?.Add(new SignedInt32DataType(this.Area.Y));
            dataTypeList?.Add(new SignedInt32DataType(this.Area.Width));
            dataTypeList?.Add(new SignedInt32DataType(this.Area.Height));
            dataTypeList?.Add(new Utf8StringDataType(this.Name ?? string.Empty));
            dataTypeList?.Add(new BoolDataType(this.NeedsSignatureData));
            dataTypeList?.Add(new SignedInt32DataType(this.MappedArea.X));
            dataTypeList?.Add(new SignedInt32DataType(this.MappedArea.Y));
            dataTypeList?.Add(new SignedInt32DataType(this.MappedArea.Width));
            dataTypeList?.Add(new SignedInt32DataType(this.MappedArea.Height));
        }
        /// <summary>
        /// Reads ten consecutive entries starting at startIdx and returns the index after the last
        /// one, so startIdx 5 returns 15; the casts require int, string and bool values in the
        /// SerializeTo order.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            this.Area = new Rectangle((int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue());
            this.Name = (string)dataTypeList[startIdx++].GetValue();
            this.NeedsSignatureData = (bool)dataTypeList[startIdx++].GetValue();
            this.MappedArea = new Rectangle((int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue());

            return startIdx;
        }
    }
}
