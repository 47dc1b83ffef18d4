/*
 * Sends one HTTP request with an optional Authorization header value and JSON body, and returns
 * the response body as text. The blocking HttpWebRequest calls run inside Task.Run so callers can
 * await them. Every exception is swallowed, including the WebException thrown for error status
 * codes. The method then returns an empty string, which callers treat as failure.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace BelveVex.Tools
{
    class WebRequests
    {
        public const string WS_METHOD_GET = "GET";
        public const string WS_METHOD_POST = "POST";
        public const string WS_METHOD_PUT = "PUT";
        public static async Task<string> GetWSResponse(string surl, string method, string authorization = null, JObject jObject = null)
        {
            // Stays empty unless a response body is read completely.
            string result = "";
            try
            {
                await Task.Run(() =>
                {
                    HttpWebResponse wr = null;
                    try
                    {
                        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(surl);
                        httpWebRequest.ContentType = "application/json; charset=utf-8";
                        httpWebRequest.Method = method;
                        if (authorization != null)
                            httpWebRequest.Headers.Add("Authorization", authorization);
                        if (jObject != null)
                        {
                            // A body is sent only for POST and PUT; a JObject passed with GET is
                            // ignored.
                            if (method == WS_METHOD_POST || method == WS_METHOD_PUT)
                            {
                                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                                {
                                    streamWriter.Write(jObject.ToString());
                                    streamWriter.Flush();
                                    streamWriter.Close();
                                }
                            }
                        }

                        // GetResponse throws WebException for error status codes, so no body is
                        // read for them.
                        HttpWebResponse httpResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                        wr = httpResponse;
                        if (httpWebRequest.HaveResponse && httpResponse != null)
                        {

                            using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                            {
                                result = streamReader.ReadToEnd();
                            }
                        }
                    }
                    catch (WebException e)
                    {
                        // The error reply is closed as well, so its connection is let go.
                        e.Response?.Close();
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Closes the response in finally so it is released even when reading
                        // fails.
                        if (wr != null)
                            wr.Close();
                    }
                });
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
}
