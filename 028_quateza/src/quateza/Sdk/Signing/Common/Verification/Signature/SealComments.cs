/*
 * Holds the comment fields shown on a seal (time, remarks, reason, location) together with their
 * labels, any number of extra key-value fields, a display name pair and a right-to-left flag.
 * Labels default to English words, while the values start null. Apart from CustomFields, which can
 * never be null, the properties are plain get/set storage with no validation.
 */
using System.Collections.Generic;

namespace quateza.Sdk.Signing.Common.Verification.Signature
{
    public class SealComments
    {
        /// <summary>
        /// Only the labels get defaults; Location, Reason and Remarks stay null and RightToLeft
        /// stays false until set.
        /// </summary>
        public SealComments()
        {
            TimeLabel = "Time";
            RemarksLabel = "Remarks";
            ReasonLabel = "Reason";
            LocationLabel = "Location";
        }

        /// <summary>
        /// Starts as an empty list, so callers can add entries without assigning a list first.
        /// </summary>
        private List<KeyValuePair<string, string>> _customFields = new List<KeyValuePair<string, string>>();

        public List<KeyValuePair<string, string>> CustomFields
        {
            get { return _customFields; }
            // Rejects null so readers never need a null check. The getter hands out the list
            // itself, so changes made through it alter this instance.
            set
            {
                if (value != null)
                    _customFields = value;
                else
                    throw new System.ArgumentNullException("null not allowed for CustomFields");
            }
        }

        /// <summary>
        /// A struct, so its default has both key and value null rather than being null itself.
        /// </summary>
        private KeyValuePair<string, string> _displayNameValues;

        public KeyValuePair<string, string> DisplayNameValues
        {
            get { return _displayNameValues; }
            set { _displayNameValues = value; }
        }

        private string _location;

        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        private string _locationLabel;

        public string LocationLabel
        {
            get { return _locationLabel; }
            set { _locationLabel = value; }
        }

        private string _reason;

        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        private string _reasonLabel;

        public string ReasonLabel
        {
            get { return _reasonLabel; }
            set { _reasonLabel = value; }
        }

        private string _remarks;

        public string Remarks
        {
            get { return _remarks; }
            set { _remarks = value; }
        }

        private string _remarksLabel;

        public string RemarksLabel
        {
            get { return _remarksLabel; }
            set { _remarksLabel = value; }
        }

        private bool _rightToLeft;

        public bool RightToLeft
        {
            get { return _rightToLeft; }
            set { _rightToLeft = value; }
        }

        private string _timeLabel;

        public string TimeLabel
        {
            get { return _timeLabel; }
            set { _timeLabel = value; }
        }
    }
}
