/*
 * Request and reply shapes for the two license-server calls, login and session check. days and
 * endTime are strings that FormMain shows exactly as received, and COM10002Input has no members.
 */
namespace MyHelper.validate.model
{
    //登录输入
    public class COM10001Input
    {
        public string userName { get; set; }
        public string password { get; set; }
    }

    //登录输出
    public class COM10001OutPut
    {
        public bool isSuccess { get; set; }
        public string msg { get; set; }
        public string sessionid { get; set; }
        public string days { get; set; }
        public string activeTime { get; set; }
        public string endTime { get; set; }
    }

    //会话检查输入
    public class COM10002Input
    {
    }

    //会话检查输出
    public class COM10002OutPut
    {
        public bool isSuccess { get; set; }
        public string msg { get; set; }
    }
}
