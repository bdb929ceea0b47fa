/*
 * Sends JSON POST and GET requests and returns the response body as a string. Each call creates
 * and disposes its own HttpClient and logs the body on success. A non-success status or any
 * exception yields an empty string, so callers cannot tell a failure from an empty body.
 */
using DravoVel.Framework;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace DravoVel.Assist.CloudService
{
    public class HttpClientWrapper
    {
        public static async Task<string> Post(string url, string json) 
        {
            
            try 
            {
                using (HttpClient client = new HttpClient())  
                {    
                    // The body is sent as UTF-8 with an application/json content type.
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(url, content);

                    // IsSuccessStatusCode is true only for status codes 200 through 299.
                    if (response.IsSuccessStatusCode)
                    {
                        
                        string responseString = await response.Content.ReadAsStringAsync();
                        Logs.Log(responseString);
                        return responseString;
                    }
                    else
                    {
                        Logs.Log($"POST request failed: url : {url}  StatusCode {response.StatusCode}");
                        return string.Empty;
                    }

                }
             
               
            }
            catch(Exception e)
            {
                Logs.Log($"POST request exception: {e.Message}");
            }
            // Reached only after an exception has been caught and logged.
            return string.Empty;
        }

        public static async Task<string> Get(string url , string query)
        {

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // The query is appended as given after '?', so it must already be encoded; an
                    // empty query leaves the URI ending in '?'.
                    string uri = $"{url}?{query}";

                    // The Accept header asks the server for a JSON reply.
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage response = await client.GetAsync(uri);
                    if (response.IsSuccessStatusCode)
                    {
                        string responseString = await response.Content.ReadAsStringAsync();
                        Logs.Log(responseString);
                        return responseString;
                    }
                    else
                    {
                        Logs.Log($"POST request failed: url : {url}  StatusCode {response.StatusCode}");
                        return string.Empty;
                    }

                }
            }
            catch (Exception e)
            {
                Logs.Log($"POST request exception: {e.Message}");
            }
            return string.Empty;
        }
    }
}
