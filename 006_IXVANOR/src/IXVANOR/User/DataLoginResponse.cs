using System.Runtime.Serialization;

namespace IXVANOR.User {
    /// <summary>
    /// Maps the "user" object returned after sign-in.
    /// </summary>
    [DataContract]
    internal class DataLoginResponse {
        [DataMember(Name = "user")]
        internal User User;
    }
}
