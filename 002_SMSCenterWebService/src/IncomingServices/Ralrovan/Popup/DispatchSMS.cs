/*
 * Accepts pushed popup SMS payloads over SOAP, logs each one and appends it with a timestamp to a
 * report file, always replying OK. A separate public method parses the same XML layout into
 * interactive-message answers. In that method the content carries a numeric interactive message id
 * and answers separated by _M_, and the sender number is cut to ten characters to find and update
 * the matching recipient. A helper turns the operator's twelve-digit date string into a UTC
 * DateTime.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using MainSystem = SMSCenter.MainSystem;

namespace SMSCenterWebService.IncomingServices.Ralrovan.Popup {
    /// <summary>
    /// Ralrovan SMS Gateway1 Servisleri uzerinden popup gelen smsler 
    /// </summary>
    [WebService(Namespace = "http://service.branoria.biz/IncomingServices/Ralrovan/Popup")]
    [WebServiceBinding(ConformsTo = WsiProfiles.None)]
    [ToolboxItem(false)]
    public class DispatchSMS : System.Web.Services.WebService {
        /// <summary>
        /// The lock is static, so every request in the process shares it and appends to the report
        /// file one at a time, keeping each timestamp and payload together.
        /// </summary>
        private static readonly object reportsFileLock = new object();

        /// <summary>
        /// Ralrovan den gelen smsin sisteme aktarildiği web servis 
        /// </summary>
        /// <param name="String_1">gelen sms xml data</param>
        [WebMethod, SoapDocumentMethod("DispatchSMS", RequestNamespace = "http://service.branoria.biz/IncomingServices/Ralrovan/Popup", ResponseNamespace = "http://service.branoria.biz/IncomingServices/Ralrovan/Popup", Use = SoapBindingUse.Encoded)]
        public string dispatchSMS(string String_1) {
            // This value is never changed below, so even a failed file write returns OK; the
            // failure shows up only in the error log.
            string returnValue = "OK";
            try {
                MainSystem.Context.LogWebServiceInfoFormat("POPUP_INCOMING : {0}", String_1);

                //DosyayaKaydet

                lock (reportsFileLock) {
                    // The path comes from the PopupReportsFile app setting, with a fixed fallback
                    // when the key is absent, and is resolved through ResolvePath. The true
                    // argument appends to the file rather than overwriting it.
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(SMSCenter.SystemContext.ResolvePath(System.Configuration.ConfigurationManager.AppSettings["PopupReportsFile"] ?? "D:\\SMSCenter2\\webservice\\IncomingServices\\PopupReports.txt"), true)) {
                        // Each entry is the local time in the current culture's format followed by
                        // the raw payload, which may itself span several lines.
                        sw.WriteLine(DateTime.Now.ToString());
                        sw.WriteLine(String_1);
                    }
                }

            }
            catch (Exception ex) {
                MainSystem.Context.LogWebServiceError("POPUP_INCOMING : ", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Each SMS node becomes one recipient update. Nothing is caught here, so a missing element
        /// or a non-numeric id aborts the remaining nodes.
        /// </summary>
        public void SaveAsIncomingSms(XmlDocument xdoc) {

            List<SMSCenter.Gateway.Incoming.IncomingMessage> incomings = new List<SMSCenter.Gateway.Incoming.IncomingMessage>();
            XmlNodeList SMSNODES = xdoc.SelectNodes("/PUSHSERVICE/ROUTE_OBJECT_LIST/SMS");
            foreach (XmlNode item in SMSNODES) {
                SMSCenter.Gateway.Incoming.IncomingMessage incoming = new SMSCenter.Gateway.Incoming.IncomingMessage();

                incoming.RemoteMsgId = string.Format("{0}@{1}", item.SelectSingleNode("MSG_CODE").InnerText, item.SelectSingleNode("MSG_ID").InnerText);
                incoming.ReciveDate = System.DateTime.UtcNow;
                // SendDate is MinValue when the date string is not twelve characters long or does
                // not parse.
                incoming.SendDate = ParseSendDate(item.SelectSingleNode("MSG_DATE").InnerText);
                incoming.Content = item.SelectSingleNode("CONTENT").InnerText;
                incoming.SenderAddress = item.SelectSingleNode("SRC_MSISDN").InnerText;

                // Content is expected as id_M_answer1_M_answer2 and so on; for 42_M_yes_M_no_M_
                // the split gives 42, yes, no and an empty last piece.
                string[] aContent = System.Text.RegularExpressions.Regex.Split(incoming.Content, "_M_");
                // Needs at least one _M_ after the id; without it the start index passes the end
                // of the content and Substring throws.
                string sTmpContentMessage = incoming.Content.Substring(aContent[0].Length + 3);
                // The part before the first separator must be an integer, otherwise
                // Convert.ToInt32 throws.
                int interactiveMessageId = Convert.ToInt32(aContent[0]);

                string targetNumber = "";
                // Keeps the last ten characters of a 10-, 11- or 12-character number by dropping
                // one or two leading characters; any other length leaves the lookup number empty.
                if (incoming.SenderAddress.Length == 10) {
                    targetNumber = incoming.SenderAddress;
                } else if (incoming.SenderAddress.Length == 11) {
                    targetNumber = incoming.SenderAddress.Substring(1, 10);
                } else if (incoming.SenderAddress.Length == 12) {
                    targetNumber = incoming.SenderAddress.Substring(2, 10);
                }
                var interactiveRecipient = MainSystem.Context.DbJobCommander.InteractiveMessage.Recipient_Read(interactiveMessageId, targetNumber);
                // The loop stops before the last piece. With a trailing separator every answer is
                // kept (yes and no in the example above), but without one the final answer is
                // dropped. The switch stores only the first four answers.
                for (int i = 1; i < aContent.Length - 1; i++) {
                    switch (i) {
                        case 1:
                            interactiveRecipient.Answer1 = aContent[i];
                            break;
                        case 2:
                            interactiveRecipient.Answer2 = aContent[i];
                            break;
                        case 3:
                            interactiveRecipient.Answer3 = aContent[i];
                            break;
                        case 4:
                            interactiveRecipient.Answer4 = aContent[i];
                            break;
                        default:
                            break;
                    }
                }
                // The recipient is written back once per SMS, after all its answers are set.
                MainSystem.Context.DbJobCommander.InteractiveMessage.Recipient_Update(interactiveRecipient);
            }

        }

        /// <summary>
        /// Gonderilen sms in incoming kayıtlarında kaydedilmek uzere uygun formata parse etmek icin kullanılan fonksiyon
        /// </summary>
        /// <param name="dateString">Operatorden gonderilen sms tarih stringi</param>
        /// <returns>Operator tarafından gonderilen tarihi sistem icin parse eder</returns>
        private DateTime ParseSendDate(string dateString) {
            DateTime result = DateTime.MinValue;
            if (dateString.Length == 12) {
                // Rebuilds ddMMyyHHmmss into 20yy-MM-dd HH:mm:ss, which always places the year in
                // the 2000s, and lets TryParse read it; a failed parse leaves result at MinValue.
                DateTime.TryParse("20" + dateString.Substring(4, 2) + "-" + dateString.Substring(2, 2) + "-" + dateString.Substring(0, 2) + " " + dateString.Substring(6, 2) + ":" + dateString.Substring(8, 2) + ":" + dateString.Substring(10, 2), out result);
                if (result != DateTime.MinValue) {
                    // The parsed value carries no time zone, so ToUniversalTime treats it as
                    // server local time.
                    result = result.ToUniversalTime();
                }
            }
            return result;
        }
    }
}
