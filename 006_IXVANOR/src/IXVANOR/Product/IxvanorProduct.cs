using System;
using System.Runtime.Serialization;
using Core;

namespace IXVANOR.Product
{
    [DataContract(Name = "IxvanorProduct")]
    public class IxvanorProduct
    {
        [DataMember(Name = "name")]
        public string Name;

        [DataMember(Name = "version")]
        public string Version;

        /// <summary>
        /// Neither argument is checked, so null or badly formed versions are kept as given and only
        /// fail later in the operators.
        /// </summary>
        public IxvanorProduct(string name, string version)
        {
            this.Name = name;
            this.Version = version;
        }

        public IxvanorProduct(IxvanorProduct other)
        {
            // Copy contructor
            this.Name = other.Name;
            this.Version = other.Version;
        }

        #region comparer methods

        /// <summary>
        /// Object-level equality: null and foreign types are false, and the same reference is true
        /// without comparing fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Both operands are typed as object here, so this is a reference check rather than the
            // overloaded == below.
            if (this == obj)
            {
                return true;
            }

            // Requires the exact runtime type, so a base product never equals a derived one even
            // when the name and version strings match.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((IxvanorProduct)obj);
        }

        /// <summary>
        /// Combines the same two strings Equals uses, so equal objects hash alike; a null field
        /// contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = this.Name?.GetHashCode() ?? 0;
                result = (result * 397) ^ (this.Version?.GetHashCode() ?? 0);
                return result;
            }
        }

        public override string ToString()
        {
            return string.Format(StringTable.Decode(1717), this.Name, this.Version);
        }

        /// <summary>
        /// Ordinal string comparison of both fields, with no version parsing; other must not be
        /// null.
        /// </summary>
        protected bool Equals(IxvanorProduct other)
        {
            return string.Equals(this.Name, other.Name) && string.Equals(this.Version, other.Version);
        }

        #endregion

        #region version comparers
        public static bool operator <(IxvanorProduct productA, IxvanorProduct productB)
        {
            var productAStringVersion = GrabIntListFromStringVersion(productA);
            var productBStringVersion = GrabIntListFromStringVersion(productB);

            if (productAStringVersion[0] < productBStringVersion[0])
            {
                // Something like 3.x < 4.x
                return true;
            }

            if (productAStringVersion[0] == productBStringVersion[0])
            {
                if (productAStringVersion[1] < productBStringVersion[1])
                {
                    return true;
                }

                if (productAStringVersion[1] == productBStringVersion[1])
                {
                    if (productAStringVersion[2] < productBStringVersion[2])
                    {
                        return true;
                    }

                    if (productAStringVersion[2] == productBStringVersion[2])
                    {
                        return productAStringVersion[3] < productBStringVersion[3];
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Swaps the operands, so it inherits the same preconditions and ignores Name in the same
        /// way.
        /// </summary>
        public static bool operator >(IxvanorProduct productA, IxvanorProduct productB)
        {
            // A>B => B<A
            return productB < productA;
        }

        /// <summary>
        /// Equality by name plus numeric version. Two null operands are equal, and a single null
        /// operand is unequal.
        /// </summary>
        public static bool operator ==(IxvanorProduct productA, IxvanorProduct productB)
        {
            #region same ref or some null

            if (ReferenceEquals(productA, null))
            {
                if (ReferenceEquals(productB, null))
                {
                    return true;
                }
            }

            if (ReferenceEquals(productA, null) || ReferenceEquals(productB, null))
            {
                return false;
            }
            #endregion

            // Get values for each product
            var productAStringVersion = GrabIntListFromStringVersion(productA);
            // Both versions are parsed before the names are checked, so a malformed version throws
            // even when the names differ.
            var productBStringVersion = GrabIntListFromStringVersion(productB);

            // Check for same name
            if (productA.Name != productB.Name)
            {
                return false;
            }

            if (productAStringVersion[0] != productBStringVersion[0])
            {
                return false;
            }
            if (productAStringVersion[1] != productBStringVersion[1])
            {
                return false;
            }

            if (productAStringVersion[2] != productBStringVersion[2])
            {
                return false;
            }

            if (productAStringVersion[3] != productBStringVersion[3])
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Defined through == so the two operators always give opposite results.
        /// </summary>
        public static bool operator !=(IxvanorProduct productA, IxvanorProduct productB)
        {
            return !(productA == productB);
        }

        // Only use for version comparer methods. Take a version string and provide a vector or length of 4 ints
        private static System.Collections.Generic.List<int> GrabIntListFromStringVersion(IxvanorProduct ixvanorProduct)
        {
            // Splits on '.' and parses the first four parts; any further parts are ignored. Fewer
            // parts throw IndexOutOfRangeException, and non-numeric or too-large parts make
            // int.Parse throw.
            var list = new System.Collections.Generic.List<int>(4);
            // Split by decimal. Ex 2.32.41.2612 -> list[2,32,41,2612]
            var intArray = ixvanorProduct.Version.Split('.');
            list.Add(int.Parse(intArray[0]));
            list.Add(int.Parse(intArray[1]));
            list.Add(int.Parse(intArray[2]));
            list.Add(int.Parse(intArray[3]));
            return list;
        }
        #endregion
    }
}
