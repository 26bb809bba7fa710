namespace quateza.client.Classes.Sop.ServiceTypes
{
    /// <summary>
    /// This object is sent via ResultObject to the Client.
    /// HasDescription indicates, whether the Client orders a Description (via returnDescription-parameter in the query request)
    /// </summary>
    public class TaskDescriptionForClient<T>
    {
        /// <summary>
        /// Reflects returnDescription from the request. Check this flag before reading Description.
        /// </summary>
        public bool HasDescription { get; set; }

        public T Description { get; set; }

        public long CreationTicks { get; set; }

        public string TaskState { get; set; }
    }
}
