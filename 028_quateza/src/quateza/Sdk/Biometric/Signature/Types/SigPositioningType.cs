namespace quateza.Sdk.Biometric.Signature.Types
{
    /// <summary>
    /// Defines the display mode of signature control.
    /// Each mode results in a different positioning of the signature.
    /// </summary>
    public enum SigPositioningType
    {
        /// <summary>
        /// The signature can be positioned anywhere on any page in the pdf file
        /// The page on which the signature needs to be displayed must be specified.
        /// Any point within the pages bounding box can be defined as the position of the signature.
        /// Points outside of the ranges are forced to ( 0 | 0 ) for x and y.
        /// </summary>
        onPage,
        /// <summary>
        /// the signature can be displayed within a field in the document and will be stretched to take up as much space as possible within this field.
        /// </summary>
        withinField,
        /// <summary>
        /// the signature can be displayed anywhere on the document and will be stretched to intersect with the field specified.
        /// </summary>
        intersectsWithField
    }
}
