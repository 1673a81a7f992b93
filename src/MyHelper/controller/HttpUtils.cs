/*
 * Posts an object as a UTF-8 JSON body and returns the raw response, which the caller reads and
 * disposes. GetResponse also throws WebException for HTTP error statuses, and any WebException is
 * written to the console and turned into null; other exceptions pass through.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace MyHelper.controller
{
    public class HttpUtils
    {
        //以 JSON 把 input 发送到 server + code，没有应答时返回 null
        public static HttpWebResponse Post(string server, string code, object input, CookieContainer cookie)
        {
            try
            {
                // The address is plain concatenation, so a server ending in "/" joined with a code
                // gives the full address.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(server + code);
                request.Method = "POST";
                request.ContentType = "application/json;charset=UTF-8";
                //有 CookieContainer 时 response.Cookies 才会被填写
                request.CookieContainer = cookie ?? new CookieContainer();
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(input));
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }
    }
}
