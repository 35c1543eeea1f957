/*
 * Checks for product updates over HTTP. CheckUpdates serializes the request for the given version
 * and posts it as a single multipart field. It builds a ResponseParser either parsed from the body
 * or, on an invalid response, from the HTTP code and raw output.
 */
using System.Net.Http;
using System.Threading.Tasks;
using IXVANOR.NetUtils;
using IXVANOR.NetUtils.Api;

namespace IXVANOR.Updater
{
    public class IxvanorUpdater
    {
        public delegate void UpdaterCallback(ResponseParser<DataUpdaterResponse> response);

        private const string UpdatesUrl
            = "https://vendor.example/updates";

        public static async Task<ResponseParser<DataUpdaterResponse>> CheckUpdates(int version, DataUpdaterRequest productRequest, UpdaterCallback callback = null)
        {
            ResponseParser<DataUpdaterResponse> responseParser;
            string str = RequestParser<DataUpdaterRequest>.Parse(version, productRequest);
            MultipartFormDataContent multipartFormDataContent = new MultipartFormDataContent { { new StringContent(str), Core.StringTable.Decode(2621) } };
            Response response = await HttpRequest.PostRequestAsync(Core.StringTable.Decode(2996), multipartFormDataContent);
            if (!response.IsValid)
            {
                responseParser = new ResponseParser<DataUpdaterResponse>(false, response.HttpCode.ToString(), response.Output);
            }
            else
            {
                responseParser = ResponseParser<DataUpdaterResponse>.ParseResponse(response.Output);
            }
            ResponseParser<DataUpdaterResponse> responseParser1 = responseParser;
            // The optional callback receives the same result the task then returns, so callers can
            // await or be notified; a null callback is skipped.
            callback?.Invoke(responseParser1);
            responseParser = responseParser1;
            return responseParser;
        }
    }
}
