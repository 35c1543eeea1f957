namespace Core
{
    internal class ApiConstants
    {
        public const string BaseUrl = "https://vendor.example/";

        public const string DataKey = "data";

        public const string VersionKey = "version";
    }
}
