/*
 * Serves the simple text API as a page. It takes the request XML from the form field "data", or
 * from the raw body when that field is absent. It logs the XML with password contents masked,
 * hands it to the simple API and writes the plain-text reply.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
namespace ZenneNia.SimpleWebService
{
    public class SimpleWebService : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string postedXml;
            if (Request.Form["data"] != null)
            {
                postedXml = Request.Form["data"];
            }
            else
            {
                using (StreamReader sr = new StreamReader(Request.InputStream))
                {
                    postedXml = sr.ReadToEnd();
                }
            }
            // Masks any password element's content, in any case and with or without a namespace
            // prefix, so "<PassWord>x</PassWord>" is logged as "<PassWord>***</PassWord>".
            // Singleline lets the mask span line breaks.
            var loggedXml = postedXml == null
                ? null
                : Regex.Replace(postedXml, @"(<(?:\w+:)?password[^>]*>).*?(</(?:\w+:)?password\s*>)", "$1***$2",
                                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            SMSCenter.MainSystem.Context.LogWebServiceInfo("webservices ip: " + Request.UserHostAddress + " xml : " + loggedXml);
            // An "mc" query parameter, even "mc=" with an empty value, turns on the compatible
            // user-name parsing and output format.
            var api = new API(Request.UserHostAddress, Request.QueryString["mc"] != null, postedXml);
            var resp = api.ExecuteRequest(postedXml);
            Response.ContentType = "text/plain";
            Response.Write(resp);
        }

    }
}
