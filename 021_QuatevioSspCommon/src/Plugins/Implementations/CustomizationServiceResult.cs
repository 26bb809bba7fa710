/*
 * A mutable holder with four independent get/set properties: content bytes, a cache path and two
 * flags. It has no validation or defaults beyond the field defaults, so null content, a null path
 * and false flags are all possible.
 */
namespace Quatevio.Ssp.Common.Plugins.Implementations
{
    public class CustomizationServiceResult
    {
        private byte[] _content;
        private string _cachePath;
        private bool _newlyCached;
        private bool _isOptionalAndMissing;

        public CustomizationServiceResult()
        {
        }

        public byte[] Content
        {
            get { return _content; }
            set { _content = value; }
        }

        public string CachePath
        {
            get { return _cachePath; }
            set { _cachePath = value; }
        }

        public bool NewlyCached
        {
            get { return _newlyCached; }
            set { _newlyCached = value; }
        }

        public bool IsOptionalAndMissing
        {
            get { return _isOptionalAndMissing; }
            set { _isOptionalAndMissing = value; }
        }
    }
}
