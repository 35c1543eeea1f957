/*
 * Extends the product with a kernel version string that is serialized as "kernelVersion". Equality
 * and the version operators come from the base class and ignore the kernel version.
 */
using System.Runtime.Serialization;
using Core;

namespace IXVANOR.Product
{
    [DataContract]
    public class IxvanorProductWithKernel : IxvanorProduct
    {
        [DataMember(Name = "kernelVersion")]
        public string KernelVersion;

        // Copy constructor 
        public IxvanorProductWithKernel(IxvanorProductWithKernel product) : base(product.Name, product.Version)
        {
            this.KernelVersion = product.KernelVersion;
        }

        public IxvanorProductWithKernel(IxvanorProduct product, string kernelVersion) : base(product)
        {
            this.KernelVersion = kernelVersion;
        }

        /// <summary>
        /// Nests the base text as the first format argument and the kernel version as the second,
        /// using the same format string as the base.
        /// </summary>
        public override string ToString()
        {
            var ixvanorProductVersion = base.ToString();
            return string.Format(StringTable.Decode(1717), ixvanorProductVersion, this.KernelVersion);
        }
    }
}
