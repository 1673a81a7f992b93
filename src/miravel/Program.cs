/*
 * Entry point that sets process-wide networking limits and a certificate check, then runs the main
 * window on an STA thread. The ServicePointManager settings must be in place before any web
 * request is made, so they come before the form is shown.
 */
using MyGameNameSpace;
using System;
using System.Threading;
using System.Windows.Forms;
using belvalor;

namespace miravel
{
    static class Program
    {
        static bool CheckValidationResult(object sender,
                                System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                                System.Security.Cryptography.X509Certificates.X509Chain chain,
                                System.Net.Security.SslPolicyErrors errors)
        {
            // True only when the SSL handshake reported no errors, so a name mismatch, chain
            // failure or missing certificate rejects the connection.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
            //设置程序默认的连接数为500，提高网络请求速度
            System.Net.ServicePointManager.DefaultConnectionLimit = 500; // 设置到对方的最大连接数. 
            //上面两行需要放在显示界面前

            //解决30个线程满了后需要1秒钟才能多创建一个线程的问题
            ThreadPool.SetMaxThreads(1000, 1000);

            // Both visual-style calls must come before any window is created;
            // SetCompatibleTextRenderingDefault throws if called after one exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks in the message loop until FormMain closes, then Main returns and the process
            // ends.
            Application.Run(new FormMain());
        }
    }
}
