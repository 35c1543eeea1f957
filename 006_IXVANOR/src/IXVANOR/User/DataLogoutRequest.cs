using System.Runtime.Serialization;

namespace IXVANOR.User {
    /// <summary>
    /// Wraps the user under the key "user" for sign-out.
    /// </summary>
    [DataContract]
    internal class DataLogoutRequest {
        [DataMember(Name = "user")]
        internal User User;
    }
}
