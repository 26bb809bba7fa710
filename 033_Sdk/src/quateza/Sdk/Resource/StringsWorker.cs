namespace quateza.Sdk.Resource
{
    /// <summary>
    /// Stands in for the missing resource class of the worker threads: it has no texts of its own and
    /// gives back each resource name.
    /// </summary>
    internal static class StringsWorker
    {
        public static string Exception_Thread_ProcessingError { get { return "Exception_Thread_ProcessingError"; } }
    }
}
