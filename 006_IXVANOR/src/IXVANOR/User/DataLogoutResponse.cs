using System.Runtime.Serialization;

namespace IXVANOR.User {
    /// <summary>
    /// Has no members; only the success or failure of the call matters.
    /// </summary>
    [DataContract]
    internal class DataLogoutResponse {
    }
}
