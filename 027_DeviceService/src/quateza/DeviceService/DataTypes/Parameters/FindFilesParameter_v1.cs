/*
 * Data contract for a file search request, carrying the access token and the directory to search.
 */
using System.IO;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Parameters
{
    [DataContract]
    public sealed class FindFilesParameter_v1 : AccessTokenParameter_v1 
    {
        /// <summary>
        /// Directory to search in
        /// </summary>
        [DataMember]
        public string Path { get; set; }
    }
}
