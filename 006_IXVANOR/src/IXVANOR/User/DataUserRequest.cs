using System.Runtime.Serialization;

namespace IXVANOR.User {
    /// <summary>
    /// Shared by the login and logout calls, both of which send only the user.
    /// </summary>
    [DataContract]
    internal class DataUserRequest {
        [DataMember(Name = "user")]
        internal User User;
    }
}
