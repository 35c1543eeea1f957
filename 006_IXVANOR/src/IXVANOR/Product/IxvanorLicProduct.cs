using System.Runtime.Serialization;

namespace IXVANOR.Product
{
    /// <summary>
    /// Shares the contract name and the name and version keys with IxvanorProduct, so the same data can
    /// be read as either type.
    /// </summary>
    [DataContract(Name = "IxvanorProduct")]
    internal class IxvanorLicProduct
    {
        [DataMember(Name = "name")]
        internal string Name;

        [DataMember(Name = "version")]
        internal string VersionString;

        [DataMember(Name = "licInfo")]
        internal string LicInfo;

        [DataMember(Name = "arion")]
        internal string ArionLicense;

        /// <summary>
        /// Has no DataMember, so it is never serialized.
        /// </summary>
        internal string reservedData;

        public IxvanorLicProduct()
        {
        }
    }
}
