/*
 * Public static fields that are read from App.config on first use. The tests overwrite the server
 * address and then restore it.
 */
using System.Configuration;
using System.Net;

namespace MyHelper.domain
{
    public class InitData
    {
        //授权服务器地址和数据的 AES 密钥、向量，见 App.config
        public static string server = ConfigurationManager.AppSettings["server"];
        public static string aesK = ConfigurationManager.AppSettings["aesK"];
        public static string aesV = ConfigurationManager.AppSettings["aesV"];

        //登录成功后的会话 cookie
        public static CookieContainer cookie;
    }
}
