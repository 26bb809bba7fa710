namespace quateza.client.Classes.Sop.ServiceTypes
{
    /// <summary>
    /// This object is sent (as a part of ResultObject), if an error occured
    /// </summary>
    public class ErrorObject
    {
        /// <summary>
        /// Filled when the enclosing ResultObject reports Success as false.
        /// </summary>
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
