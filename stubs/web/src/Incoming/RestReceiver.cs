// Stand-in for a customer's REST receiver (the program posts {receiveDate, from, to, message} as JSON with HTTP Basic
// credentials to <receiver url>/newincomingmessage). The resource is the path after RestReceiver.ashx; a post to
// newincomingmessage is recorded in App_Data/received.log and answered 200, any other resource 404.
using System;
using System.IO;
using System.Text;
using System.Web;

namespace StubServices.Incoming
{
    public class RestReceiver : IHttpHandler
    {
        public bool IsReusable => true;

        public void ProcessRequest(HttpContext context)
        {
            string resource = context.Request.PathInfo ?? string.Empty;
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            string user = "";
            string authorization = context.Request.Headers["Authorization"];
            if (authorization != null && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                user = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(':')[0];

            context.Response.ContentType = "application/json";
            if (context.Request.HttpMethod == "POST" && resource.TrimEnd('/') == "/newincomingmessage")
            {
                ReceivedLog.Write(string.Format("REST {0} user={1} body={2}", resource, user, body));
                context.Response.Write("{\"result\":\"OK\"}");
            }
            else
            {
                context.Response.StatusCode = 404;
                context.Response.Write("{\"result\":\"unknown resource " + resource.Replace("\"", "") + "\"}");
            }
        }
    }
}
