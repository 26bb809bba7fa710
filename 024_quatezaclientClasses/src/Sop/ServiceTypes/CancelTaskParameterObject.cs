namespace quateza.client.Classes.Sop.ServiceTypes
{
    // ReSharper disable once InconsistentNaming
    public class CancelTaskParameterObject
    {
        /// <summary>
        /// Token of the task to cancel. It is lower-case like the other request objects' members.
        /// </summary>
        public string token { get; set; }
    }
}
