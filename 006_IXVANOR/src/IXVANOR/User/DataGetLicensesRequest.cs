using System.Runtime.Serialization;
using IXVANOR.Product;

namespace IXVANOR.User {
    /// <summary>
    /// Serialized as the request body with the keys "user" and "product".
    /// </summary>
    [DataContract]
    internal class DataGetLicensesRequest {
        [DataMember(Name = "user")]
        internal User User;
        [DataMember(Name = "product")]
        internal IxvanorProduct Product;
    }
}
