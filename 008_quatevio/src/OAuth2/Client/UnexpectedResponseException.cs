using RestSharp;
using System;

namespace OAuth2.Client
{
    /// <summary>
    /// A provider answer that cannot be used: the response, and the name of the field that was
    /// missing or wrong.
    /// </summary>
    public class UnexpectedResponseException : Exception
    {
        public UnexpectedResponseException(String fieldName)
            : base(fieldName)
        {
            FieldName = fieldName;
        }

        public UnexpectedResponseException(IRestResponse response)
            : this(response, null)
        {
        }

        public UnexpectedResponseException(IRestResponse response, String fieldName)
            : base(fieldName ?? response?.StatusDescription)
        {
            Response = response;
            FieldName = fieldName;
        }

        public IRestResponse Response { get; }

        public String FieldName { get; }
    }
}
