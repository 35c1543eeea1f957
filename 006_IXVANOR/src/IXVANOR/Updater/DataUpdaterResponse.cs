/*
 * Holds an update check's reply: whether a newer version exists, a url string, and the product it
 * concerns.
 */
using System.Runtime.Serialization;
using IXVANOR.Product;

namespace IXVANOR.Updater
{
    [DataContract]
    public class DataUpdaterResponse
    {
        [DataMember(Name = "newVersionAvailable")]
        public bool NewVersionAvailable;

        [DataMember(Name = "url")] public string Url;
        [DataMember(Name = "product")] public IxvanorProduct Product;
    }
}
