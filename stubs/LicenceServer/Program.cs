/*
 * 授权服务器的替身（stand-in）：真正的授权服务器在这里无法得到。
 * 它在 App.config 的 server 地址上监听，对每个请求（COM10001 登录、COM10002 会话检查）都回答
 * {"success": true, "data": ...}，data 是用 aesK、aesV 加密的 {"success": false, "msg": ...}。
 * 它总是拒绝：没有任何用户名、密码、设置或日期能让它接受。
 */
using System;
using System.Configuration;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace LicenceServer
{
    /// <summary>
    /// Answers every request on the configured server prefix, whatever its path or body, with
    /// success true and an AES-encrypted refusal as data, one request at a time.
    /// </summary>
    static class Program
    {
        const string refusal = "{\"success\":false,\"msg\":\"授权验证失败：没有有效的授权\"}";

        static void Main()
        {
            string server = ConfigurationManager.AppSettings["server"];
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(server);
            listener.Start();
            Console.WriteLine("授权服务器替身在 " + server + " 监听");
            while (true)
            {
                HttpListenerResponse response = listener.GetContext().Response;
                string body = "{\"success\":true,\"msg\":\"\",\"data\":\"" + encrypt(refusal) + "\"}";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                response.ContentType = "application/json;charset=UTF-8";
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
        }

        //AES-CBC，PKCS7 填充，结果为 Base64
        static string encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["aesK"]), Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["aesV"])))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }
}
