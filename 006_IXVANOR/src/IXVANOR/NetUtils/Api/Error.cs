using System.Runtime.Serialization;

namespace IXVANOR.NetUtils.Api
{
    [DataContract]
    public class Error
    {
        [DataMember(Name = "code")]
        public string Code;

        [DataMember(Name = "message")]
        public string Text;

        public Error(string code, string text)
        {
            Code = code;
            Text = text;
        }
    }
}
