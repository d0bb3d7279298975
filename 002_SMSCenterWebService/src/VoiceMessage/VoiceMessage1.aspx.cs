/*
 * Serves voice-message requests as raw XML over HTTP. The XML comes from the posted form field
 * "data" or, when that field is absent, from the whole request body. It goes with the caller's
 * address to VoiceMessageAPI.ExecuteXmlRequest, and the returned document is written back as
 * text/xml.
 */
using System;
using System.Xml;
using System.IO;

namespace SMSCenterWebService.VoiceMessage
{
    public class VoiceMessage1 : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string xml;
            if (Request.Form["data"] != null)
            {
                xml = Request.Form["data"];
            }
            else
            {
                using (StreamReader reader = new StreamReader(Request.InputStream))
                {
                    xml = reader.ReadToEnd();
                }
            }

            VoiceMessageAPI api = new VoiceMessageAPI();
            XmlDocument xmlDoc = api.ExecuteXmlRequest(xml, Request.UserHostAddress);
            Response.ContentType = "text/xml";
            xmlDoc.Save(Response.OutputStream);
        }
    }
}
