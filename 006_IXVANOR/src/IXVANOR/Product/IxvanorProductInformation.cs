/*
 * Serializable record pairing a product that carries a kernel version with two licence flags. Each
 * property is a plain pass-through to its private field, and the data contract sets the key names
 * used when serializing.
 */
using System.Runtime.Serialization;

namespace IXVANOR.Product
{
    [DataContract(Name = "IxvanorProductInformation")]
    public class IxvanorProductInformation
    {
        private bool isEvaluation;

        private bool isPro;

        private IxvanorProductWithKernel product;

        /// <summary>
        /// A new instance starts as an evaluation, non-pro product until its flags are set.
        /// </summary>
        public IxvanorProductInformation(IxvanorProductWithKernel productWithKernel)
        {
            this.Product = productWithKernel;
            this.IsEvaluation = true;
            this.IsPro = false;
        }

        [DataMember(Name = "isEvaluation")]
        public bool IsEvaluation
        {
            get
            {
                return this.isEvaluation;
            }

            set
            {
                this.isEvaluation = value;
            }
        }

        [DataMember(Name = "isPro")]
        public bool IsPro
        {
            get
            {
                return this.isPro;
            }

            set
            {
                this.isPro = value;
            }
        }

        [DataMember(Name = "product")]
        public IxvanorProductWithKernel Product
        {
            get
            {
                return this.product;
            }

            set
            {
                this.product = value;
            }
        }
    }
}
