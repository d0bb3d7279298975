/*
 * Serves the XML API as a page. It reads the request XML from the form field "data", or else from
 * the raw body, and lets API.ExecuteRequest build an XmlDocument reply for the caller's address.
 * It saves the reply to the response as text/xml, then logs the elapsed time, the masked request,
 * the current time and the reply.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
namespace ZenneNia.XmlWebService
{
    public class XmlWebService : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            string xml;
            if (Request.Form["data"] != null)
            {
                xml = Request.Form["data"];
            }
            else
            {
                using (StreamReader sr = new StreamReader(Request.InputStream))
                {
                    xml = sr.ReadToEnd();
                }
            }

            API api = new API();
            var resp = api.ExecuteRequest(xml, Request.UserHostAddress);

            Response.ContentType = "text/xml";
            resp.Save(Response.OutputStream);

            stopwatch.Stop();

            // Masks both password element content and password="..." or password='...' attributes,
            // case-insensitively, so password="x" is logged as password="***".
            var loggedXml = xml == null
                ? null
                : Regex.Replace(Regex.Replace(xml, @"(<(?:\w+:)?password[^>]*>).*?(</(?:\w+:)?password\s*>)", "$1***$2",
                                RegexOptions.IgnoreCase | RegexOptions.Singleline), @"(\bpassword\s*=\s*[""']).*?([""'])", "$1***$2", RegexOptions.IgnoreCase);
            SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("WebService XmlRequest ResponseTime:'{0}' -req: '{1}'  resp:'{2}'-'{3}'",
                                            stopwatch.ElapsedMilliseconds, loggedXml, DateTime.Now, resp.InnerXml);
        }
    }
}
