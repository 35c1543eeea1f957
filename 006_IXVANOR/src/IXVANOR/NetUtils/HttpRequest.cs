using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IXVANOR.NetUtils
{
    public static class HttpRequest
    {
        private const int _bufferSize = 1024 * 1024;

        private const int _timeoutInSeconds = 2 * 60 * 60;

        private const int _postTimeoutInSeconds = 5;

        public static async Task DownloadAndExecute(string url, IProgress<long> progress = null)
        {
            string destinationPath = System.IO.Path.GetTempPath() + Guid.NewGuid().ToString("N") + ".msi";
            Response response = await DownloadAsync(url, null, progress, destinationPath);
            if (response.IsValid)
            {
                Process.Start(new ProcessStartInfo(destinationPath));
            }
        }

        public static async Task<Response> DownloadAsync(string url, Response.ResponseCallback callback, IProgress<long> iProgress, string destinationPath = "")
        {
            HttpClient httpClient = new HttpClient { Timeout = new TimeSpan(0, 0, 0, _timeoutInSeconds) };
            Response response;
            try
            {
                HttpResponseMessage httpResponseMessage = await httpClient.SendAsync(new HttpRequestMessage(HttpMethod.Get, url), HttpCompletionOption.ResponseHeadersRead);
                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    response = new Response(false, 0, httpResponseMessage.ReasonPhrase);
                }
                else
                {
                    if (destinationPath == "")
                    {
                        destinationPath = System.IO.Path.GetTempFileName();
                    }
                    if (File.Exists(destinationPath))
                    {
                        File.Delete(destinationPath);
                    }
                    using (FileStream streamToWriteTo = File.Create(destinationPath))
                    {
                        using (Stream streamToReadFrom = await httpResponseMessage.Content.ReadAsStreamAsync())
                        {
                            int buffsize = _bufferSize;
                            long? contentLength = httpResponseMessage.Content.Headers.ContentLength;
                            long totalDownloadSize = contentLength.Value;
                            long totalBytesRead = 0L;
                            while (true)
                            {
                                byte[] buffer = new byte[buffsize];
                                int numBytesRead = await streamToReadFrom.ReadAsync(buffer, 0, buffsize);
                                if (numBytesRead == 0)
                                {
                                    break;
                                }
                                totalBytesRead += numBytesRead;
                                if (iProgress != null)
                                {
                                    iProgress.Report(totalBytesRead * 100L / totalDownloadSize);
                                }
                                await streamToWriteTo.WriteAsync(buffer, 0, numBytesRead);
                                buffer = null;
                            }
                            streamToWriteTo.Dispose();
                        }
                        response = await ReadResponse(httpResponseMessage);
                        response.Output = destinationPath;
                    }
                }
                httpResponseMessage = null;
            }
            catch (Exception ex)
            {
                response = new Response(false, 0, ex.Message);
            }
            if (callback != null)
            {
                callback(response);
            }
            return response;
        }

        public static async Task<Response> PostRequestAsync(string url, HttpContent content = null, Response.ResponseCallback callback = null)
        {
            Response response;
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.Timeout = new TimeSpan(0, 0, 0, _postTimeoutInSeconds);
                    response = await ReadResponse(await httpClient.PostAsync(new Uri(url), content));
                }
            }
            catch (ArgumentNullException ex)
            {
                response = new Response(false, 0, ex.Message);
            }
            catch (HttpRequestException ex)
            {
                response = new Response(false, 0, ex.Message);
            }
            catch (AggregateException ex)
            {
                response = new Response(false, 0, ex.Message);
            }
            catch (TaskCanceledException ex)
            {
                response = new Response(false, 0, ex.Message);
            }
            if (callback != null)
            {
                callback(response);
            }
            return response;
        }

        private static async Task<Response> ReadResponse(HttpResponseMessage httpResponse)
        {
            string body = httpResponse.IsSuccessStatusCode ? await httpResponse.Content.ReadAsStringAsync() : string.Concat(httpResponse.StatusCode, httpResponse.ReasonPhrase, httpResponse.RequestMessage);
            return new Response(httpResponse.IsSuccessStatusCode, httpResponse.StatusCode, body);
        }
    }
}
