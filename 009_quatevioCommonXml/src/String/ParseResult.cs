namespace quatevio.Common.Xml.String
{
    /// <summary>
    /// Parsed value and whether the text could be parsed.
    /// </summary>
    public class ParseResult<T>
    {
        public T Result { get; set; }

        public bool ParseSuccess { get; set; }
    }
}
