using System.Runtime.Serialization;

namespace IXVANOR.User {
    /// <summary>
    /// Maps the "userInfo" object from the service.
    /// </summary>
    [DataContract]
    internal class DataUserInformationResponse {
        [DataMember(Name = "userInfo")]
        internal UserInfo Info;
    }
}
