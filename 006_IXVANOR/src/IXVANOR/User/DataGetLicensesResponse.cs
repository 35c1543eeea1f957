using System.Collections.Generic;
using System.Runtime.Serialization;

using IXVANOR.Product;

namespace IXVANOR.User {
    /// <summary>
    /// The DataMember names must match the JSON keys the service sends.
    /// </summary>
    [DataContract]
    internal class DataGetLicensesResponse {
        [DataMember(Name = "products")]
        internal List<IxvanorLicProduct> LicInfo;
    }
}
