using System;
using System.Xml;
using System.IO;

namespace SMSCenterWebService.AddressBook
{
    public class AddressBook1 : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string s;
            if (Request.Form["data"] != null)
            {
                s = Request.Form["data"];
            }
            else
            {
                using (StreamReader reader = new StreamReader(Request.InputStream))
                {
                    s = reader.ReadToEnd();
                }
            }

            AddressBookAPI api = new AddressBookAPI();
            XmlDocument xmlDoc = api.ExecuteXmlRequest(s, Request.UserHostAddress);
            Response.ContentType = "text/xml";
            xmlDoc.Save(Response.OutputStream);
        }
    }
}
