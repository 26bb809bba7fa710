/*
 * Describes a named clickable rectangle that raises a click event and converts itself to and from
 * a flat list of typed values. When an area is clicked, OnClickedEvent calls the subscribers. If
 * Sender is a control owned by another thread, it runs them on that control's thread instead.
 * SerializeTo writes a fixed sequence of values, and DeserializeFrom must read them back in
 * exactly the same order. Tag and Sender are held only in memory and never serialized.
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
        private Rectangle mappedArea;
        private object sender;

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

        /// <summary>
        /// The backing delegate is private, so only OnClickedEvent can raise the event. Callers
        /// subscribe through AreaClicked.
        /// </summary>
        private event AreaClickedEvent areaClickedEvent;
        public event AreaClickedEvent AreaClicked
        {
            add { this.areaClickedEvent += value; }
            remove { this.areaClickedEvent -= value; }
        }

        /// <summary>
        /// Calls subscribers with Sender as the sender and this area as the argument. With no
        /// subscribers it does nothing. Invoke blocks until the handlers finish on the control's
        /// thread, then the method returns.
        /// </summary>
        public void OnClickedEvent()
        {
            if (this.areaClickedEvent != null)
            {
                Control senderControl = this.Sender as Control;
                if (senderControl != null)
                {
                    // Invoke needs a created window handle. Without one, the handlers run directly
                    // on the calling thread below.
                    if (senderControl.IsHandleCreated && senderControl.InvokeRequired)
                    {
                        senderControl.Invoke(new MethodInvoker(() => { this.areaClickedEvent(this.Sender, this); }));
                        return;
                    }
                }
                this.areaClickedEvent(this.Sender, this);
            }
        }

        /// <summary>
        /// Writes ten values: Area X, Y, Width, Height, then Name, the flag, then MappedArea X, Y,
        /// Width, Height. A null Name is written as an empty string. A null list receives nothing.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            if (dataTypeList != null) dataTypeList.Add(new SignedInt32DataType(this.Area.X));
            if (dataTypeList != null) dataTypeList.Add(new SignedInt32DataType(this.Area.Y));
            if (dataTypeList != null) dataTypeList.Add(new SignedInt32DataType(this.Area.Width));
            if (dataTypeList != null) dataTypeList.Add(new SignedInt32DataType(this.Area.Height));
            if (dataTypeList != null) dataTypeList.Add(new Utf8StringDataType(this.Name ?? string.Empty));
            if (dataTypeList != null) dataTypeList.Add(new BoolDataType(this.NeedsSignatureData));
            if (dataTypeList != null) dataTypeList.Add(new SignedInt32DataType(this.MappedArea.X));
            if (dataTypeList != null) dataTypeList.Add(new SignedInt32DataType(this.MappedArea.Y));
            if (dataTypeList != null) dataTypeList.Add(new SignedInt32DataType(this.MappedArea.Width));
            if (dataTypeList != null) dataTypeList.Add(new SignedInt32DataType(this.MappedArea.Height));
        }

        /// <summary>
        /// Consumes ten values from startIdx and returns the index just past them; for example,
        /// startIdx 5 returns 15, where the next object begins. Each cast fails if the value at
        /// that position has another type.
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
