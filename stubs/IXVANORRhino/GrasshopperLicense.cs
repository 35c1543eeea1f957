// Stand-in for the maker's host-side library (IXVANORRhino): the licence validator that the
// Grasshopper components build (RhinoNestHelpers.ProductLicense), and the holder of the product
// key it is handed. The licence service is not rebuilt: IsValid answers unlicensed, always, and
// nothing turns it on; the holder holds no key.
namespace RhinoNestHelpers
{
    public class LicenseValidator
    {
        public LicenseValidator(string productKey, IXVANOR.Product.IxvanorProduct product, bool option)
        {
        }

        public bool IsValid()
        {
            return false;
        }
    }
}

public static class ccdf675eddb88830260f824a82f947214
{
    public static readonly string c2c1c4d36e24514d307c30754d289788c = null;
}
