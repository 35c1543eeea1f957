/*
 * Serializable user credentials (email, password, token), with extension data kept so unknown
 * members survive a round trip.
 */
using System.Runtime.Serialization;

namespace IXVANOR.User
{
    [DataContract]
    public class User : IExtensibleDataObject
    {
        [DataMember(Name = "email")]
        public string Email;

        [DataMember(Name = "password")] public string Password;
        [DataMember(Name = "token")] public string Token;

        public User()
        {
            // Every field starts empty rather than null, so HasCredentials stays false until Email
            // and Token are set.
            Email = Password = Token = string.Empty;
        }

        public User(User user)
        {
            Email = user.Email;
            Token = user.Token;
            Password = user.Password;
        }

        public ExtensionDataObject ExtensionData { get; set; }


        /// <summary>
        /// True only when both Email and Token are non-empty; Password is not checked.
        /// </summary>
        internal bool HasCredentials()
        {
            return !string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Token);
        }
    }
}
