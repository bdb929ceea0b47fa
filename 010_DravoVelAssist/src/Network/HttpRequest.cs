/*
 * Builds one HttpWebRequest per instance and sends it as GET, PUT, DELETE, a string POST or a
 * multipart file upload, returning an HttpResult instead of throwing for most failures. Each send
 * method sets the method and a no-cache header on the shared request, awaits the response and
 * hands it to RequestCallBack, which reads the body as UTF-8 and marks success. The request is
 * created once in the constructor, and an HttpWebRequest cannot be reused after it is sent, so
 * each instance carries one call.
 */
using System.Net;
using System.Text;
using DravoVel.Framework;

namespace DravoVel.Assist.Network
{
    public class HttpRequest
    {
        private HttpWebRequest _httpWebRequest;
        public HttpWebRequest HttpWebRequest => _httpWebRequest;

        public HttpRequest(string url)
        {
            _httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            // The default timeout is 15000 ms (15 s); UploadFilesRequestAsync raises it to 60000
            // ms.
            _httpWebRequest.Timeout = 15000;
        }

        /// <summary>
        /// A null dictionary adds no headers; each entry is assigned through the indexer, replacing
        /// any value already set for that name.
        /// </summary>
        public HttpRequest(string url, IDictionary<string, string> headers) : this(url)
        {
            if (headers != null)
            {
                foreach (var key in headers.Keys)
                {
                    _httpWebRequest.Headers[key] = headers[key];
                }
            }
        }

        public async Task<HttpResult> GetRequestAsync()
        {
            // GET, PUT and DELETE all clear ContentType and send no body.
            _httpWebRequest.ContentType = string.Empty;
            _httpWebRequest.Method = "GET";
            _httpWebRequest.Headers[HttpRequestHeader.CacheControl] = @"no-cache";

            try
            {
                Logs.Log("HttpRequest GetRequestAsync Start");
                var webResponse = (HttpWebResponse)await _httpWebRequest.GetResponseAsync();
                // Only Result and StatusCode are filled; Headers on HttpResult is never set here.
                return RequestCallBack(webResponse);
            }
            catch (Exception e)
            {
                // Network errors, timeouts and non-2xx statuses, which HttpWebRequest raises as
                // WebException, land here and are returned in Error; Result stays null and
                // StatusCode stays Failed.
                Logs.Log("HttpRequest GetRequestAsync Http request failed for " + e.Message);
                return new HttpResult { Error = e };
            }
        }

        public async Task<HttpResult> PutRequestAsync()
        {
            _httpWebRequest.ContentType = string.Empty;
            _httpWebRequest.Method = "PUT";
            _httpWebRequest.Headers[HttpRequestHeader.CacheControl] = @"no-cache";

            try
            {
                Logs.Log("HttpRequest PutRequestAsync Put request start");
                // PUT and DELETE pass the plain WebResponse, since RequestCallBack only needs its
                // response stream.
                var webResponse = await _httpWebRequest.GetResponseAsync();
                return RequestCallBack(webResponse);
            }
            catch (Exception e)
            {
                Logs.Log("HttpRequest PutRequestAsync Http request failed for " + e.Message);
                return new HttpResult { Error = e };
            }
        }

        public async Task<HttpResult> DeleteRequestAsync()
        {
            _httpWebRequest.ContentType = string.Empty;
            _httpWebRequest.Method = "DELETE";
            _httpWebRequest.Headers[HttpRequestHeader.CacheControl] = @"no-cache";

            try
            {
                Logs.Log("HttpRequest DeleteRequestAsync Delete request start");
                var webResponse = await _httpWebRequest.GetResponseAsync();
                return RequestCallBack(webResponse);
            }
            catch (Exception e)
            {
                Logs.Log("HttpRequest DeleteRequestAsync Http request failed for " + e.Message);
                return new HttpResult { Error = e };
            }
        }

        public async Task<HttpResult> PostSrtingRequestAsync(string data, bool isLog = true)
        {
            _httpWebRequest.Method = "POST";
            _httpWebRequest.Headers[HttpRequestHeader.CacheControl] = @"no-cache";

            // Null or blank data skips the body entirely, so the POST goes out with no content.
            if (!string.IsNullOrWhiteSpace(data))
            {
                // The stream is opened outside the try below, so an exception while opening or
                // writing it reaches the caller instead of being returned in an HttpResult.
                using (var requestStream = await _httpWebRequest.GetRequestStreamAsync())
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(data);
                    requestStream.Write(bytes, 0, bytes.Length);
                }
            }

            try
            {
                Logs.Log("HttpRequest PostSrtingRequestAsync Post request start");
                var webResponse = await _httpWebRequest.GetResponseAsync();
                // isLog only decides whether RequestCallBack logs the response body.
                return RequestCallBack(webResponse, isLog);
            }
            catch (Exception e)
            {
                Logs.Log("HttpRequest PostSrtingRequestAsync Http request failed for " + e.Message);
                return new HttpResult { Error = e };
            }
        }

        public async Task<HttpResult> UploadFileRequestAsync(byte[] fileByte, string fileName)
        {
            return await UploadFilesRequestAsync(new List<byte[]> { fileByte }, new List<string> { fileName });
        }

        public async Task<HttpResult> UploadFilesRequestAsync(List<byte[]> fileBytes, List<string> fileNames)
        {
            _httpWebRequest.Method = "POST";
            _httpWebRequest.AllowAutoRedirect = true;
            _httpWebRequest.Headers[HttpRequestHeader.CacheControl] = @"no-cache";
            // This replaces the 15000 ms set in the constructor.
            _httpWebRequest.Timeout = 60000;

            // The boundary is the current tick count in hexadecimal, so it differs per call; the
            // leading CRLF in each begin boundary separates a part from the bytes written before
            // it.
            var boundary = DateTime.Now.Ticks.ToString("X");
            var beginBoundary = Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");
            var endBoundary = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            _httpWebRequest.ContentType = "multipart/form-data;charset=utf-8;boundary=" + boundary;

            try
            {
                using (var requestStream = _httpWebRequest.GetRequestStream())
                {
                    for (int i = 0; i < fileBytes.Count; i++)
                    {
                        // When fileNames is null or shorter than fileBytes, the missing names
                        // become the current long time string; for example, two files with one
                        // name give the second file a time-based name.
                        var fileName = fileNames?.Count > i ? fileNames[i] : DateTime.Now.ToLongTimeString();
                        // Every part uses the form field name files, and no per-part Content-Type
                        // line is written.
                        var sbHeader = new StringBuilder($"Content-Disposition:form-data;name =\"files\";filename=\"{fileName}\"\r\n\r\n");
                        var paramsInfo = Encoding.UTF8.GetBytes(sbHeader.ToString());

                        requestStream.Write(beginBoundary, 0, beginBoundary.Length);
                        requestStream.Write(paramsInfo, 0, paramsInfo.Length);
                        requestStream.Write(fileBytes[i], 0, fileBytes[i].Length);
                    }

                    // The closing boundary ends with -- and is written once, after all parts.
                    requestStream.Write(endBoundary, 0, endBoundary.Length);
                }
            }
            catch (Exception e)
            {
                // A write failure is only logged; the code still asks for the response, and any
                // error from that step is what the caller sees.
                Logs.Log("HttpRequest UploadFilesRequestAsync Http upload files write failed for " + e.Message);
            }

            try
            {
                Logs.Log("HttpRequest UploadFilesRequestAsync UploadFiles request start");
                var webResponse = await _httpWebRequest.GetResponseAsync();
                return RequestCallBack(webResponse);
            }
            catch (Exception e)
            {
                Logs.Log("HttpRequest UploadFilesRequestAsync Http upload files response failed for " + e.Message);
                return new HttpResult { Error = e };
            }
        }

        /// <summary>
        /// Reads the whole body as UTF-8 and sets StatusCode to Success only when reading
        /// completes. If reading throws, the error is logged and the result keeps a null Result, a
        /// null Error and StatusCode Failed, so HasError is false.
        /// </summary>
        private HttpResult RequestCallBack(WebResponse webResponse, bool isLog = true)
        {
            HttpResult httpResult = new HttpResult();
            try
            {
                using (Stream responseStream = webResponse.GetResponseStream())
                {
                    using (var streamReader = new StreamReader(responseStream, Encoding.UTF8))
                    {
                        string result = streamReader.ReadToEnd();
                        if (isLog)
                        {
                            Logs.Log("HttpRequest RequestCallBack Http response success for " + result);
                        }
                        httpResult.Result = result;
                        httpResult.StatusCode = Enums.HttpStatusCode.Success;
                    }
                }
            }
            catch (Exception e)
            {
                Logs.Log("HttpRequest RequestCallBack Http response Failed for " + e.Message);
            }

            return httpResult;
        }
    }

    public class HttpResult
    {
        private Exception _error;
        public Exception Error { get => _error; set => _error = value; }
        private string _result;
        public string Result { get => _result; set => _result = value; }
        private WebHeaderCollection _headers;
        public WebHeaderCollection Headers { get => _headers; set => _headers = value; }
        /// <summary>
        /// Failed is the default, so a result becomes Success only through RequestCallBack.
        /// </summary>
        private Enums.HttpStatusCode _statusCode = Enums.HttpStatusCode.Failed;
        public Enums.HttpStatusCode StatusCode { get => _statusCode; set => _statusCode = value; }
        /// <summary>
        /// True only when an exception was stored; a response whose body could not be read still
        /// reports false.
        /// </summary>
        public bool HasError { get => Error != null; }
    }
}
