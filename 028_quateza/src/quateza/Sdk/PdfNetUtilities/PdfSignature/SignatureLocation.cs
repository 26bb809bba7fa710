using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.PdfNetUtilities.PdfSignature
{
    /// <summary>
    /// Placement of a new signature on a page. Size and position are read in MetricUnits, measured
    /// from ReferenceCorner.
    /// </summary>
    public class SignatureLocation
    {
        #region private fields

        /// <summary>
        /// Stored as given, with no range check against the document's page count.
        /// </summary>
        private int _page;
        private SizeD _signatureSize;
        private PointD _signaturePosition;
        /// <summary>
        /// Applies to both SignatureSize and SignaturePosition. Changing it without converting
        /// those values moves and resizes the signature.
        /// </summary>
        private MetricUnits _metricUnits;
        /// <summary>
        /// Decides which page corner the position is measured from, so the same PointD lands in
        /// different places under different corners.
        /// </summary>
        private ReferenceCorner _referenceCorner;
        
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the page where the pdf document shall be signed.
        /// </summary>
        /// <value>
        /// The page.
        /// </value>
        public int Page
        {
            get
            {
                return _page;
            }
            set
            {
                _page = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the signature.
        /// </summary>
        /// <value>
        /// The size of the signature.
        /// </value>
        public SizeD SignatureSize
        {
            get
            {
                return _signatureSize;
            }
            set
            {
                _signatureSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the position of the signature.
        /// </summary>
        /// <value>
        /// The signature position.
        /// </value>
        public PointD SignaturePosition
        {
            get
            {
                return _signaturePosition;
            }
            set
            {
                _signaturePosition = value;
            }
        }

        /// <summary>
        /// Gets or sets the metric unit of the given signature size and signature position.
        /// </summary>
        /// <value>
        /// The metric units.
        /// </value>
        public MetricUnits MetricUnits
        {
            get
            {
                return _metricUnits;
            }
            set
            {
                _metricUnits = value;
            }
        }

        /// <summary>
        /// Gets or sets the reference corner where the signature should originate from.
        /// </summary>
        /// <value>
        /// The reference corner.
        /// </value>
        public ReferenceCorner ReferenceCorner
        {
            get
            {
                return _referenceCorner;
            }
            set
            {
                _referenceCorner = value;
            }
        }

        #endregion
    }
}
