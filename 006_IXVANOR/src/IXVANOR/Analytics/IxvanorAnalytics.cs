/*
 * Posts analytics payloads as multipart form data with a single "data" field to one of two
 * collector endpoints and wraps the HTTP result in a ResponseParser. SendLog and SendLogCrash load
 * a saved JSON request from disk through SendRequest, while SendAnalytics serializes a request
 * object it is given. Both paths pass the finished result to the optional callback and also return
 * it.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using IXVANOR.NetUtils;
using IXVANOR.NetUtils.Api;

namespace IXVANOR.Analytics
{
    public class IxvanorAnalytics
    {
        const string URL = "https://collector.example/analytics";
        const string URL_CRASH = "https://collector.example/analytics/crash";

        /// <summary>
        /// Receives the same ResponseParser instance that the awaiting caller gets back.
        /// </summary>
        public delegate void AnalyticsCallback(ResponseParser<DataAnalyticsResponse> response);
        
        public IxvanorAnalytics()
        {
        }

        public static async Task<ResponseParser<DataAnalyticsResponse>> SendLog(string path, AnalyticsCallback callback = null)
        {
            var response = await SendRequest(path, URL, callback);
            return response;
        }
        
        public static async Task<ResponseParser<DataAnalyticsResponse>> SendLogCrash(string path, AnalyticsCallback callback = null)
        {
            var response = await SendRequest(path, URL_CRASH, callback);
            return response;
        }

        /// <summary>
        /// The version and request go through RequestParser.Parse, which is the same step
        /// SendRequest applies to a file's contents.
        /// </summary>
        public static async Task<ResponseParser<DataAnalyticsResponse>> SendAnalytics(int version, DataAnalyticsRequest request, AnalyticsCallback callback = null)
        {
            var content = new MultipartFormDataContent();
            var strJson = RequestParser<DataAnalyticsRequest>.Parse(version, request);
            content.Add(new StringContent(strJson), "data");

            var response = await HttpRequest.PostRequestAsync(URL, content);
            // On an invalid response, the HTTP code as text and the raw output form a failed
            // result, and the body is not parsed.
            if (!response.IsValid)
            {
                var result1 = new ResponseParser<DataAnalyticsResponse>(false, response.HttpCode.ToString(), response.Output);
                callback?.Invoke(result1);
                return result1;
            }

            var result2 = ResponseParser<DataAnalyticsResponse>.ParseResponse(response.Output);
            callback?.Invoke(result2);
            return result2;
        }

        /// <summary>
        /// A missing file returns a 404-coded failure without invoking the callback, whereas HTTP
        /// failures further down do invoke it.
        /// </summary>
        private static async Task<ResponseParser<DataAnalyticsResponse>> SendRequest(string path, string url, AnalyticsCallback callback = null)
        {
            // File exist?
            if (!File.Exists(path))
                return new ResponseParser<DataAnalyticsResponse>(false, "404", "File don't exists");
            
            var content = new MultipartFormDataContent();
            using (var sr = new StreamReader(path))
            {
                // The file must hold a serialized RequestParser<DataAnalyticsRequest>; its version and
                // data are re-serialized through Parse so the posted body takes the same form as
                // SendAnalytics.
                var serJson = new DataContractJsonSerializer(typeof(RequestParser<DataAnalyticsRequest>));
                // A file whose JSON does not match RequestParser<DataAnalyticsRequest> makes
                // ReadObject throw, so no ResponseParser is returned for it.
                var parser = (RequestParser<DataAnalyticsRequest>) serJson.ReadObject(sr.BaseStream);
                var strJson = RequestParser<DataAnalyticsRequest>.Parse(parser.Version, parser.Data);
                content.Add(new StringContent(strJson), "data");
            }

            // The url comes from the caller, either URL or URL_CRASH, and the content is otherwise
            // built the same way for both.
            var response = await HttpRequest.PostRequestAsync(url, content);
            if (!response.IsValid)
            {
                var result1 = new ResponseParser<DataAnalyticsResponse>(false, response.HttpCode.ToString(), response.Output);
                callback?.Invoke(result1);
                return result1;
            }

            var result2 = ResponseParser<DataAnalyticsResponse>.ParseResponse(response.Output);
            callback?.Invoke(result2);
            return result2;
            
        }
    }
}
