/*
 * Sends an empty COM10002 request with the cookie container stored by COM10001Service after a
 * successful login, and reports whether the server accepted it. The reply goes through the same
 * steps as the login: HTTP 200, a readable body, an outer JSON success flag, AES decryption of its
 * data field with the InitData key and vector, and an inner JSON success flag. Only isSuccess is
 * set on success, and msg on failure. A null response, a non-200 status, an unreadable stream or
 * an exception all return the output as constructed or as partly filled.
 */
using System;
using System.IO;
using System.Net;
using MyHelper.controller;
using MyHelper.domain;
using MyHelper.validate.model;
using Newtonsoft.Json.Linq;

namespace MyHelper.service
{
    public class COM10002Service
    {
        /// <summary>
        /// Takes no arguments; the session is identified only by the cookies in InitData.cookie.
        /// </summary>
        public static COM10002OutPut process()
        {
            //1、定义和设置输入数据
            COM10002Input input = new COM10002Input();

            //2、定义和设置输出数据
            COM10002OutPut output = new COM10002OutPut();

            //3、发送post请求，并返回服务器消息
            HttpWebResponse response = HttpUtils.Post(InitData.server, "COM10002", input, InitData.cookie);

            if (response == null)
            {
                return output;
            }

            try
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    //4、获取请求响应流和cookie
                    Stream stream = response.GetResponseStream();
                    CookieCollection cookiec = response.Cookies;

                    if (stream.CanRead)
                    {
                        //5、把字符流转换成字符串
                        StreamReader sr = new StreamReader(stream);
                        String json = sr.ReadToEnd();

                        //6、解析字符串，获取应用数据json
                        dynamic resultObj = JToken.Parse(json);

                        // The outer envelope flag; the decrypted inner flag below decides the
                        // reported result.
                        bool success = resultObj.success;

                        //7、解析应用数据
                        if (success)
                        {
                            String data = resultObj.data;

                            //8、AES解密
                            data = MyAES.Decrypt(data, InitData.aesK, InitData.aesV);

                            //9、解析应用数据
                            resultObj = JToken.Parse(data);
                            success = resultObj.success;

                            if (success)
                            {
                                // Only isSuccess is filled here; no other fields are read from the
                                // inner payload.
                                output.isSuccess = success;
                            }
                            else
                            {
                                output.msg = resultObj.msg;
                            }
                        }
                        else
                        {
                            // The outer message is used when no encrypted payload was returned.
                            output.msg = resultObj.msg;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are only logged, so callers see isSuccess as unset rather than an
                // exception.
                Console.WriteLine(e);
            }
            finally
            {
                if (response != null)
                {
                    // Closes the response on every path after the null check.
                    response.Close();
                }
            }

            return output;
        }
    }
}
