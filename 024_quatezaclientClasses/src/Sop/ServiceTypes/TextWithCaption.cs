namespace quateza.client.Classes.Sop.ServiceTypes
{
    /// <summary>
    /// Object to represent Caption with text (used in SignTaskDescription-Object)
    /// </summary>
    public class TextWithCaption
    {
        /// <summary>
        /// Caption and text are shown together as one pair on the client.
        /// </summary>
        public string Caption { get; set; }

        public string Text { get; set; }
    }
}
