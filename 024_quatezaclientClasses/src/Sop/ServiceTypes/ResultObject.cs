namespace quateza.client.Classes.Sop.ServiceTypes
{
    /// <summary>
    /// This object is sent to the Client
    /// Success is false, if an error occured
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ResultObject<T> where T : class
    {
        /// <summary>
        /// When this is false, Error carries the code and message of the failure.
        /// </summary>
        public bool Success { get; set; }
        public ErrorObject Error { get; set; }
        public T Result { get; set; }
    }
}
