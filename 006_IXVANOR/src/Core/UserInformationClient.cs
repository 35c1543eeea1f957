/*
 * Sends a user's details to a remote service and returns the parsed reply. GetUserInformationAsync
 * wraps the user in a request object and serializes it for the given version. It posts the result
 * as a single multipart form field, then turns the HTTP outcome into a ResponseParser, parsed from
 * the body or built as a failure.
 */
using System.Net.Http;
using System.Threading.Tasks;
using IXVANOR.NetUtils;
using IXVANOR.NetUtils.Api;
using IXVANOR.User;

namespace Core
{
    internal class UserInformationClient
    {
        private const string UserInformationUrl
            = "https://vendor.example/api/user/information/";


        public UserInformationClient()
        {
        }

        internal static async Task<ResponseParser<DataUserInformationResponse>>
            GetUserInformationAsync(User user, int version)
        {
            ResponseParser<DataUserInformationResponse> responseParser;
            DataUserRequest dataUserRequest = new DataUserRequest { User = user };
            string str = RequestParser<DataUserRequest>.Parse(version, dataUserRequest);
            MultipartFormDataContent multipartFormDataContent = new MultipartFormDataContent
            {
                { new StringContent(str), StringTable.Decode(2621) }
            };
            Response response = await HttpRequest.PostRequestAsync(StringTable.Decode(2897), multipartFormDataContent);
            if (response.IsValid)
            {
                responseParser = ResponseParser<DataUserInformationResponse>.ParseResponse(response.Output);
            }
            else
            {
                // On an invalid response the failure result carries the HTTP status code as text
                // and the raw body, so callers can still see why the call failed.
                responseParser = new ResponseParser<DataUserInformationResponse>(false, response.HttpCode.ToString(), response.Output);
            }
            return responseParser;
        }
    }
}
