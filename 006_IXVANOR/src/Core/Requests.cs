using System;
using System.Net.Http;
using System.Threading.Tasks;

using IXVANOR.NetUtils;
using IXVANOR.NetUtils.Api;
using IXVANOR.User;
using IXVANOR.Product;

namespace Core {
    internal class LicenseApi {
        private const string LicenseUrl = "https://portal.example/api/user/license/";
        /// <summary>
        /// jsonMaxDepth is handed to RequestParser to limit how deep the request is serialized.
        /// </summary>
        internal static async Task<ResponseParser<DataGetLicensesResponse>> GetLicensesAsync(IXVANOR.User.User user, IxvanorProduct prod, int jsonMaxDepth) {
            var req = new DataGetLicensesRequest {
                User = user,
                Product = prod
            };

            var par = RequestParser<DataGetLicensesRequest>.Parse(jsonMaxDepth, req);

            // The JSON travels as one multipart form field whose name comes from the string table.
            var data = new MultipartFormDataContent {
                { new StringContent(par), StringTable.Decode(2621) }
            };

            // The target address comes from the string table, not from LicenseUrl.
            var webResponse = await HttpRequest.PostRequestAsync(StringTable.Decode(2630), data, null);

            ResponseParser<DataGetLicensesResponse> res;

            // On an invalid response the HTTP code and raw output are kept as an unsuccessful
            // result, so callers never receive an exception for HTTP errors.
            if (!webResponse.IsValid) {
                res = new ResponseParser<DataGetLicensesResponse>(false, webResponse.HttpCode.ToString(), webResponse.Output);
            }
            else {
                res = ResponseParser<DataGetLicensesResponse>.ParseResponse(webResponse.Output);
            }

            return res;
        }
    }
}

namespace Core {
    internal class LoginApi {
        private const string LoginUrl = "https://portal.example/api/user/login/";
        /// <summary>
        /// Same flow as GetLicensesAsync: serialize, post as a form field, then wrap the result.
        /// </summary>
        internal static async Task<ResponseParser<DataLoginResponse>> LoginAsync(IXVANOR.User.User user, int jsonMaxDepth) {
            var req = new DataUserRequest {
                User = user
            };

            var par = RequestParser<DataUserRequest>.Parse(jsonMaxDepth, req);

            var data = new MultipartFormDataContent {
                { new StringContent(par), StringTable.Decode(2621) }
            };

            // The address is read from the string table; LoginUrl is not used.
            var webResponse = await HttpRequest.PostRequestAsync(StringTable.Decode(2721), data, null);

            ResponseParser<DataLoginResponse> res;

            if (!webResponse.IsValid) {
                res = new ResponseParser<DataLoginResponse>(false, webResponse.HttpCode.ToString(), webResponse.Output);
            }
            else {
                res = ResponseParser<DataLoginResponse>.ParseResponse(webResponse.Output);
            }

            return res;
        }
    }
}

namespace Core {
    internal class LogoutApi {
        private const string LogoutUrl = "https://portal.example/api/user/logout/";
        /// <summary>
        /// Sends the same DataUserRequest shape as login.
        /// </summary>
        internal static async Task<ResponseParser<DataLogoutResponse>> LogoutAsync(IXVANOR.User.User user, int jsonMaxDepth) {
            var req = new DataUserRequest {
                User = user
            };

            var par = RequestParser<DataUserRequest>.Parse(jsonMaxDepth, req);

            var data = new MultipartFormDataContent {
                { new StringContent(par), StringTable.Decode(2621) }
            };

            // The address is read from the string table; LogoutUrl is not used.
            var webResponse = await HttpRequest.PostRequestAsync(StringTable.Decode(2808), data, null);

            ResponseParser<DataLogoutResponse> res;

            if (!webResponse.IsValid) {
                res = new ResponseParser<DataLogoutResponse>(false, webResponse.HttpCode.ToString(), webResponse.Output);
            }
            else {
                res = ResponseParser<DataLogoutResponse>.ParseResponse(webResponse.Output);
            }

            return res;
        }
    }
}
