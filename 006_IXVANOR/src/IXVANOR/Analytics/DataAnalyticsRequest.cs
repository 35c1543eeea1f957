using System.Collections.Generic;
using System.Runtime.Serialization;
using IXVANOR.Product;

namespace IXVANOR.Analytics
{
    /// <summary>
    /// The commands a user ran, sent with the product, the licence serial number and the host's skin.
    /// </summary>
    [DataContract]
    public class DataAnalyticsRequest
    {
        [DataMember(Name = "product")] public IxvanorProduct Product;
        [DataMember(Name = "serialNumber")] public string SerialNumber;
        [DataMember(Name = "skin")] public string Skin;
        [DataMember(Name = "commands")] public List<string> Commands;

        public DataAnalyticsRequest(IxvanorProduct product, string serialNumber, string skin, List<string> commands)
        {
            Product = product;
            SerialNumber = serialNumber;
            Skin = skin;
            Commands = new List<string>(commands);
        }
    }
}
