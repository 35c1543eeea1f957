namespace Core
{
    internal class ErrorCodes
    {
        public const string UserPasswordInvalid = "UserPasswordInvalid";

        public const string UserTokenInvalid = "UserTokenInvalid";

        public const string AgreementRequired = "AgreementRequired";

        public const string UserInfoInvalid = "UserInfoInvalid";
    }
}
