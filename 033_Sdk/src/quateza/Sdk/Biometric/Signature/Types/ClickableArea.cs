/*
 * Describes a named rectangular area with a second mapped rectangle, a flag for whether signature
 * data is needed, and untyped Tag and Sender values. OnClickedEvent raises AreaClicked, moving the
 * call onto the Sender control's thread when that is required. SerializeTo writes a flat sequence
 * of ten typed values, and DeserializeFrom reads them back in the same order. Tag, Sender and
 * event subscribers are not part of that sequence.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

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
			get
			{
				return area;
			}
			set
			{
				area = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public bool NeedsSignatureData
		{
			get
			{
				return needsSignatureData;
			}
			set
			{
				needsSignatureData = value;
			}
		}

		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		public Rectangle MappedArea
		{
			get
			{
				return mappedArea;
			}
			set
			{
				mappedArea = value;
			}
		}

		public object Sender
		{
			get
			{
				return sender;
			}
			set
			{
				sender = value;
			}
		}

		public event AreaClickedEvent AreaClicked;

		/// <summary>
		/// Does nothing without subscribers. Otherwise it passes Sender and this instance to the
		/// handlers, running them synchronously through Invoke on the owning thread when Sender is
		/// a Control that requires it.
		/// </summary>
		public void OnClickedEvent()
		{
			if (AreaClicked != null)
			{
				Control control = Sender as Control;
				// Invoke needs a created window handle, so a control without one falls through to
				// a direct call on the current thread.
				if (control != null && control.IsHandleCreated && control.InvokeRequired)
				{
					control.Invoke(new MethodInvoker(() => AreaClicked(Sender, this)));
					return;
				}
				AreaClicked(Sender, this);
			}
		}

		/// <summary>
		/// Writes Area X, Y, Width and Height, then Name with null written as empty, then the flag,
		/// then the four MappedArea values. A null list is skipped entirely.
		/// </summary>
		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList?.Add(new SignedInt32DataType(Area.X));
			dataTypeList?.Add(new SignedInt32DataType(Area.Y));
			dataTypeList?.Add(new SignedInt32DataType(Area.Width));
			dataTypeList?.Add(new SignedInt32DataType(Area.Height));
			dataTypeList?.Add(new Utf8StringDataType(Name ?? string.Empty));
			dataTypeList?.Add(new BoolDataType(NeedsSignatureData));
			dataTypeList?.Add(new SignedInt32DataType(MappedArea.X));
			dataTypeList?.Add(new SignedInt32DataType(MappedArea.Y));
			dataTypeList?.Add(new SignedInt32DataType(MappedArea.Width));
			dataTypeList?.Add(new SignedInt32DataType(MappedArea.Height));
		}

		/// <summary>
		/// Consumes the ten entries in SerializeTo's order and returns the index after them, so a
		/// startIdx of 5 returns 15. A cast throws if an entry holds a different value type.
		/// </summary>
		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			Area = new Rectangle((int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue());
			Name = (string)dataTypeList[startIdx++].GetValue();
			NeedsSignatureData = (bool)dataTypeList[startIdx++].GetValue();
			MappedArea = new Rectangle((int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue());
			return startIdx;
		}
	}
}
