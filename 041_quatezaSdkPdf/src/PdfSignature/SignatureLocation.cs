using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfSignature {
    /// <summary>
    /// Contains information about the signature location of the visual signature area
    /// <para>Parameters 2, 3 and 4 must be set</para>
    /// </summary>
    public class SignatureLocation {
        /// <summary>
        /// A 1-based page number. Left unset it is zero, and this class does no range check.
        /// </summary>
        private int _page;
        private PointD _signaturePosition;
        private SizeD _signatureSize;
        private MetricUnits _metricUnits;
        private ReferenceCorner _referenceCorner;

        /// <summary>
        /// 1-based page number
        /// </summary>
        public int Page {
            get => _page;
            set => _page = value;
        }
        /// <summary>
        /// Width and height of the signature
        /// </summary>
        public SizeD SignatureSize {
            get => _signatureSize;
            set => _signatureSize = value;
        }
        /// <summary>
        /// X and y coordinates of the signature
        /// </summary>
        public PointD SignaturePosition {
            get => _signaturePosition;
            set => _signaturePosition = value;
        }

        /// <summary>
        /// Metric units for the width and height of the signature
        /// </summary>
        public MetricUnits MetricUnits {
            // GetSignatureRect converts both the position and the size with these units.
            get => _metricUnits;
            set => _metricUnits = value;
        }
        
        /// <summary>
        /// GetSignatureRect measures SignaturePosition inward from this corner. Left unset it holds
        /// the enum's zero value.
        /// </summary>
        public ReferenceCorner ReferenceCorner {
            get => _referenceCorner;
            set => _referenceCorner = value;
        }
    }
}
