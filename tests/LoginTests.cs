/*
 * Checks login and session-check replies from a license server that refuses every request with one
 * fixed message. One test uses an address with nothing listening, where the reply carries no
 * message. The last test clicks FormMain's login button and expects the tabs to stay locked.
 */
using MyGameNameSpace;
using MyHelper.domain;
using MyHelper.service;
using MyHelper.validate.model;
using Xunit;

namespace tests
{
    //需要运行中的授权服务器替身（run.sh 会启动它），它总是拒绝
    public class LoginTests
    {
        private const string refusal = "授权验证失败：没有有效的授权";

        [Fact]
        public void LoginIsRefusedWithTheServersMessage()
        {
            COM10001OutPut output = COM10001Service.process("user", "password");
            Assert.False(output.isSuccess);
            Assert.Equal(refusal, output.msg);
        }

        [Fact]
        public void LoginWithNoAnswerFailsWithoutMessage()
        {
            string server = InitData.server;
            // Nothing listens on port 1, so the request fails, HttpUtils returns null and the
            // reply has no message. The finally block restores the shared static address for the
            // other tests.
            InitData.server = "http://localhost:1/";
            try
            {
                COM10001OutPut output = COM10001Service.process("user", "password");
                Assert.False(output.isSuccess);
                Assert.Null(output.msg);
            }
            finally
            {
                InitData.server = server;
            }
        }

        [Fact]
        public void SessionCheckIsRefusedWithTheServersMessage()
        {
            COM10002OutPut output = COM10002Service.process();
            Assert.False(output.isSuccess);
            Assert.Equal(refusal, output.msg);
        }

        [Fact]
        public void RefusedLoginInTheMainWindowKeepsTheRecordTabsLocked()
        {
            using (FormMain form = new FormMain())
            {
                // PerformClick raises Click only when the button can be selected, which needs the
                // form to be visible.
                form.Show();
                form.btnLogin.PerformClick();
                Assert.False(form.tabs.Enabled);
                // After a refusal, the label shows the server's own message rather than the
                // fallback text.
                Assert.Equal(refusal, form.lblState.Text);
            }
        }
    }
}
