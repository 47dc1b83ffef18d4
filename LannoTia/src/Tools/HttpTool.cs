using System;using System.Net;using System.Net.Http;using System.Threading.Tasks;
namespace LannoTia.Tools {public class HttpTool {public static async Task<string>getStringFromUrl(string url) {try {var client=new HttpClient();return await client.GetStringAsync(url);} catch(Exception e) {Log.Trace("exception getStringFromUrl: "+e.Message);return null;}}}}
