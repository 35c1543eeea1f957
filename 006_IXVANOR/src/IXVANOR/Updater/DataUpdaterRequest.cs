/*
 * Carries the product, release stage and RhinoVersion that an update check sends; the contract and
 * member names fix the names used in serialized data.
 */
using System.Runtime.Serialization;
using IXVANOR.Product;

namespace IXVANOR.Updater
{
    [DataContract(Name = "DataIxvanorProductRequest")]
    public class DataUpdaterRequest
    {
        [DataMember(Name = "product")] public IxvanorProduct Product;
        [DataMember(Name = "rhino")] public int RhinoVersion;
        [DataMember(Name = "stage")] public string Stage;

        public DataUpdaterRequest(IxvanorProduct ixvanorProduct, string stage, int rhinoVersion)
        {
            Product = ixvanorProduct;
            Stage = stage;
            RhinoVersion = rhinoVersion;
        }
    }
}
