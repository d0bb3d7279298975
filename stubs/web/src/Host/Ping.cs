// Stand-in host check: answers the time, so a run can see that the /stubs application is up.
using System;
using System.Web;

namespace StubServices.Host
{
    public class Ping : IHttpHandler
    {
        public bool IsReusable => true;

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.Write("stubs " + DateTime.UtcNow.ToString("o"));
        }
    }
}
