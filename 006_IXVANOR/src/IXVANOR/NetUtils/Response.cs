using System.Net;

namespace IXVANOR.NetUtils
{
    public class Response
    {
        public delegate void ResponseCallback(Response parameters);

        public bool IsValid;

        public string Output;

        public HttpStatusCode HttpCode;

        public Response()
        {
            bool isValid = false;
            IsValid = isValid;
            string output = string.Empty;
            Output = output;
            HttpStatusCode httpCode = HttpStatusCode.NotFound;
            HttpCode = httpCode;
        }

        public Response(bool isValid, HttpStatusCode code, string message)
        {
            IsValid = isValid;
            Output = message;
            HttpCode = code;
        }
    }
}
