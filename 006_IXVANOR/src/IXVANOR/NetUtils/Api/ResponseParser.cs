using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace IXVANOR.NetUtils.Api
{
    /// <summary>
    /// A server reply: Result is "ok" when the request succeeded, and Data holds what came back;
    /// otherwise Error tells why.
    /// </summary>
    [DataContract]
    public class ResponseParser<T>
    {
        [DataMember(Name = "result")]
        public string Result;

        [DataMember(Name = "data")]
        public T Data;

        [DataMember(Name = "error")]
        public Error Error;

        public ResponseParser(bool isValid, string code, string message)
        {
            Result = isValid ? "ok" : "error";
            Data = default(T);
            Error = new Error(code, message);
        }

        /// <summary>
        /// Reads a reply; a reply that is no such JSON becomes a failed result.
        /// </summary>
        public static ResponseParser<T> ParseResponse(string json)
        {
            var serializer = new DataContractJsonSerializer(typeof(ResponseParser<T>));
            try
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json ?? string.Empty)))
                    return (ResponseParser<T>)serializer.ReadObject(stream);
            }
            catch (SerializationException e)
            {
                return new ResponseParser<T>(false, "parse", e.Message);
            }
        }
    }
}
