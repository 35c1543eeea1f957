using System.Runtime.Serialization;

namespace IXVANOR.NetUtils.Api
{
    [DataContract]
    public class RequestParser<T>
    {
        [DataMember(Name = "version")]
        public int Version;

        [DataMember(Name = "data")]
        public T Data;

        public RequestParser()
        {
            Version = 0;
            Data = default(T);
        }

        public static string Parse(int version, T objToParse)
        {
            RequestParser<T> requestObject = new RequestParser<T>
            {
                Version = version,
                Data = objToParse
            };
            string result = IXVANOR.Json.Parser.Parse(requestObject, true);
            return result;
        }
    }
}
