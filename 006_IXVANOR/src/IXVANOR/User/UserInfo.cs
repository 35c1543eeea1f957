/*
 * Holds a user's profile and address details for data-contract serialization. Avatar has no
 * DataMember attribute, so it is never serialized, while ImageUrl carries the image reference.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace IXVANOR.User
{
    [DataContract]
    internal class UserInfo : IExtensibleDataObject
    {
        /// <summary>
        /// The serialized name is spelled "adress"; changing it would change the field name that is
        /// read and written.
        /// </summary>
        [DataMember(Name = "adress")] internal string Adress;

        [DataMember(Name = "city")] internal string City;

        [DataMember(Name = "companyName")] internal string CompanyName;

        [DataMember(Name = "country")] internal string Country;

        [DataMember(Name = "countryCode")] internal string CountryCode;

        [DataMember(Name = "firstName")] internal string FirstName;

        [DataMember(Name = "id")] internal int Id;

        internal Image Avatar;

        [DataMember(Name = "image")] internal string ImageUrl;

        [DataMember(Name = "lastName")] internal string LastName;

        [DataMember(Name = "phoneNumber")] internal string PhoneNumber;

        [DataMember(Name = "postCode")] internal string PostCode;

        [DataMember(Name = "province")] internal string Province;

        [DataMember(Name = "vatNumber")] internal string Vat;

        public UserInfo()
        {
        }

        /// <summary>
        /// Copies the profile fields from another instance. Id, Avatar and ExtensionData are not
        /// copied, so the copy has Id zero and null Avatar and ExtensionData.
        /// </summary>
        public UserInfo(UserInfo userInfo)
        {
            Country = userInfo.Country;
            CountryCode = userInfo.CountryCode;
            FirstName = userInfo.FirstName;
            LastName = userInfo.LastName;
            CompanyName = userInfo.CompanyName;
            Adress = userInfo.Adress;
            PostCode = userInfo.PostCode;
            City = userInfo.City;
            Province = userInfo.Province;
            PhoneNumber = userInfo.PhoneNumber;
            Vat = userInfo.Vat;
            ImageUrl = userInfo.ImageUrl;
        }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
