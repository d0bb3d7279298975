/*
 * Exercises message jobs end to end through several entry points: the XML packet API via
 * XmlApiTests.Call, a WCF service hosted in process, the HTTP and admin pages run on hand-built
 * HttpContext objects, and a direct SoapProcessJob call. Most tests create jobs one way and then
 * read the recipients back through the getprocessmessagestatus packet that Addresses wraps, so
 * jobs made by any entry point are checked the same way. The class sits in the "SMSCenter core"
 * xUnit collection, so it never runs in parallel with other classes in that collection. Fresh
 * GUIDs in texts and names keep data left by earlier runs from matching.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Web;
using System.Xml;
using SMSCenter.SystemClasses.Address;
using SMSCenterWebService.API;
using SMSCenterWebService.API.ProcessMesage;
using SMSCenterWebService.soap;
using Xunit;
using static SMSCenter.MainSystem;

namespace SMSCenterWebService.Tests
{
    [Collection("SMSCenter core")]
    public class ProcessJobTests
    {
        private static XmlDocument Call(string body)
        {
            // Delegates so these tests get the same packet wrapping and answer parsing as the XML
            // API tests.
            return XmlApiTests.Call(body);
        }

        private static string[] Addresses(string jobId)
        {
            // Only page 1 is requested, so the result is what that page holds; the addresses keep
            // document order, and the tests compare them as ordered arrays.
            XmlDocument status = Call("<getprocessmessagestatus><message><messageId>" + jobId + "</messageId><page>1</page></message></getprocessmessagestatus>");
            return status.SelectNodes("//rcpStatus/address").Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        /// <summary>Runs a page of the project on a request with that query string and answers what it wrote.</summary>
        private static string Page(System.Web.UI.Page page, params string[] nameValues)
        {
            // Pair i is nameValues[2i] and nameValues[2i+1]; only the values are URL-encoded, and
            // names go in as given. Integer division drops an odd last item, so five items give
            // two pairs. For example ("text", "1<2") becomes "text=1%3c2".
            string query = string.Join("&", Enumerable.Range(0, nameValues.Length / 2).Select(i => nameValues[2 * i] + "=" + HttpUtility.UrlEncode(nameValues[2 * i + 1])));
            var writer = new StringWriter();
            // The page object is chosen by the caller, not by this URL, so one URL serves every
            // page; the response writes into the StringWriter so the page output can be read back.
            var context = new HttpContext(new HttpRequest("page.aspx", "http://127.0.0.1/page.aspx", query), new HttpResponse(writer));
            try
            {
                page.ProcessRequest(context);
            }
            catch (ThreadAbortException)
            {
                // Response.End inside a page throws ThreadAbortException; ResetAbort stops it
                // being rethrown, so the test thread goes on and the text written so far is still
                // returned.
                Thread.ResetAbort();
            }
            return writer.ToString();
        }

        [Fact]
        public void ProcessMessageAnswersJobIdsAndTheirStatusListsTheRecipients()
        {
            // The first message lists plain numbers separated by ';'. The second carries a unicode
            // type, permission statuses, an expiry and its own content for each recipient.
            XmlDocument answer = Call("<processmessage><message><type>sms</type><senderid>DEMO</senderid><content>Is bir</content><recipientFromNumber>905330000001;905330000002</recipientFromNumber></message>"
                + "<message><type>unicodesms</type><senderid>DEMOSHOP</senderid><iysStatus>Permitted</iysStatus><kvkkStatus>Permitted</kvkkStatus><content>Is iki</content><expireSecond>600</expireSecond>"
                + "<recipientFromNumberCustomized><recipient><address>905330000003</address><content>Ozel</content></recipient></recipientFromNumberCustomized></message></processmessage>");
            // One message element comes back per input message in the same order, so jobIds[0] and
            // jobIds[1] belong to the first and second message.
            string[] jobIds = answer.SelectNodes("/packet/processMessage/message").Cast<XmlNode>().Select(n => n.InnerText).ToArray();
            Assert.All(jobIds, id => Assert.Matches(@"^J\d+$", id));

            // Per-recipient content comes back as partText, and a freshly created recipient is
            // reported as Waiting.
            XmlDocument status = Call("<getprocessmessagestatus><message><messageId>" + jobIds[1] + "</messageId><page>1</page></message></getprocessmessagestatus>");
            Assert.Equal(jobIds[1], XmlApiTests.Text(status, "//message/reference"));
            Assert.Equal("Unicode SMS", XmlApiTests.Text(status, "//message/messageType"));
            Assert.Equal("Permitted", XmlApiTests.Text(status, "//message/iysStatus"));
            Assert.Equal("Ozel", XmlApiTests.Text(status, "//rcpStatus/partText"));
            Assert.Equal("Waiting", XmlApiTests.Text(status, "//rcpStatus/status"));
            // The ';'-separated list was split into two recipients, kept in the order given.
            Assert.Equal(new[] { "905330000001", "905330000002" }, Addresses(jobIds[0]));
        }

        [Fact]
        public void LargeJobIsCreatedFilledInStepsAndSent()
        {
            // A large job is created without recipients; they are added in separate calls, the
            // second with its own content.
            string jobId = XmlApiTests.Text(Call("<processlargemessage_create><message><type>sms</type><senderid>DEMO</senderid><content>Buyuk</content></message></processlargemessage_create>"), "//message");
            Call("<processlargemessage_addrecipient><messageId>" + jobId + "</messageId><recipients><recipient><address>905330000011</address></recipient></recipients></processlargemessage_addrecipient>");
            Call("<processlargemessage_addrecipient><messageId>" + jobId + "</messageId><recipients><recipient><address>905330000012</address><content>Ozel</content></recipient></recipients></processlargemessage_addrecipient>");

            Assert.Equal("True", XmlApiTests.Text(Call("<processlargemessage_send><messageId>" + jobId + "</messageId></processlargemessage_send>"), "//isSuccessful"));

            Assert.Equal(new[] { "905330000011", "905330000012" }, Addresses(jobId));
            // A second send of the same job answers False, so a large job is sent only once.
            Assert.Equal("False", XmlApiTests.Text(Call("<processlargemessage_send><messageId>" + jobId + "</messageId></processlargemessage_send>"), "//isSuccessful"));
        }

        [Fact]
        public void BranoRiaServiceSendsJobsAndAnswersTheirStatuses()
        {
            // The host serves ProcessMessages in process and hands out a typed client; the using
            // block shuts it down at the end.
            using (var service = new ServiceTestHost<IProcessMessages>(typeof(ProcessMessages)))
            {
                // Every later call must pass this session id.
                Guid sessionId = service.Client.OpenSession("demo", "demo123");
                var message = new ProcessMessage { MessageType = EProcessMessageType.UNICODE_SMS, SenderId = "DEMO", Content = "wcf iş", IysStatus = EIysStatus.WhiteList, KVKKStatus = EKVKKStatus.WhiteList, RecipientFromNumber = new List<string> { "905330000021" } };
                // The second message has no MessageType and the sender "OTHER". Results come back
                // one per message, and the failing one does not stop the first; its exception
                // names the sender id.
                ProcessMessageResult[] results = service.Client.ProcessSendMessage(sessionId, new[] { message, new ProcessMessage { SenderId = "OTHER", Content = "x", IysStatus = EIysStatus.WhiteList, KVKKStatus = EKVKKStatus.WhiteList } }).ToArray();
                Assert.True(results[0].IsSuccessful);
                Assert.False(results[1].IsSuccessful);
                Assert.Contains("OTHER", results[1].Exception.Message);

                // The dictionary maps a job id to the status page wanted.
                MessageDetailedStatus status = service.Client.GetProcessMessageStatuses(sessionId, new Dictionary<string, int> { { results[0].MessageId, 1 } }).Single();
                Assert.Equal(results[0].MessageId, status.Reference);
                Assert.Equal("905330000021", status.DetailedRecipientStatus.Single().Address);
                // An unknown session is answered with a FaultException, not with a result object.
                Assert.Throws<FaultException>(() => service.Client.GetProcessMessageStatuses(Guid.NewGuid(), new Dictionary<string, int> { { results[0].MessageId, 1 } }));

                string largeId = service.Client.ProcessLargeMessage_Create(sessionId, new ProcessLargeMessage { MessageType = EProcessMessageType.SMS, SenderId = "DEMO", Content = "wcf buyuk", IysStatus = EIysStatus.WhiteList, KVKKStatus = EKVKKStatus.WhiteList }).MessageId;
                Assert.True(service.Client.ProcessLargeMessage_AddRecipient(sessionId, largeId, new CustomizedRecipientCollection { new CustomizedRecipient { Address = "905330000022" } }).IsSuccessful);
                Assert.True(service.Client.ProcessLargeMessage_Send(sessionId, largeId).IsSuccessful);
                // Addresses reads through the XML API, so a job created over WCF is visible there
                // too.
                Assert.Equal(new[] { "905330000022" }, Addresses(largeId));
                Assert.Equal("DEMO,DEMOSHOP", service.Client.GetAccountInfo(sessionId)["originators"]);
            }
        }

        [Fact]
        public void HttpSendMsgCreatesAJobAndQueryMsgListsItsRecipients()
        {
            string text = "http " + Guid.NewGuid();
            // This call names the account with "user" and adds api_id, where the other tests use
            // "userName". The success answer is "ID: <job> To: <numbers>" followed by CRLF.
            string sent = Page(new http.SendMsg(), "api_id", "1001", "user", "demo", "password", "demo123", "text", text, "to", "905330000031,905330000032");
            Assert.Matches(@"^ID: J\d+ To: 905330000031,905330000032\r\n$", sent);
            // Splitting on spaces puts the job id at index 1.
            string jobId = sent.Split(' ')[1];

            // QueryMsg writes one "Label :value<br/>" line per field.
            string query = Page(new http.QueryMsg(), "userName", "demo", "password", "demo123", "referenceId", jobId);
            Assert.Contains("Reference :" + jobId + "<br/>", query);
            Assert.Contains("Address :905330000032<br/>", query);
            Assert.Contains("Content :" + text + "<br/>", query);
        }

        [Fact]
        public void HttpSendMsgAndQueryMsgWriteTheTextsHtmlEncoded()
        {
            // Both the text and the recipient hold HTML special characters, and SendMsg echoes the
            // recipient HTML-encoded.
            string sent = Page(new http.SendMsg(), "userName", "demo", "password", "demo123", "text", "1<2 & 3>2 " + Guid.NewGuid(), "to", "<905330000033>");
            Assert.EndsWith(" To: &lt;905330000033&gt;\r\n", sent);

            string query = Page(new http.QueryMsg(), "userName", "demo", "password", "demo123", "referenceId", sent.Split(' ')[1]);
            Assert.Contains("Content :1&lt;2 &amp; 3&gt;2 ", query);
            Assert.Contains("Address :&lt;905330000033&gt;<br/>", query);
        }

        [Fact]
        public void HttpSendMsgAnswersTheEarlierJobForADuplicateAndErrorTexts()
        {
            string text = "dup " + Guid.NewGuid();
            string first = Page(new http.SendMsg(), "userName", "demo", "password", "demo123", "from", "DEMO", "text", text, "to", "905330000041");
            // An identical second request answers exactly the first output, so it returns the
            // earlier job; changing only the recipient makes a new job.
            Assert.Equal(first, Page(new http.SendMsg(), "userName", "demo", "password", "demo123", "from", "DEMO", "text", text, "to", "905330000041"));
            Assert.NotEqual(first, Page(new http.SendMsg(), "userName", "demo", "password", "demo123", "from", "DEMO", "text", text, "to", "905330000042"));

            // Error answers take the form "ERR: 000, ERR: <code>, <message>" with no trailing
            // CRLF, unlike the success answer; a missing text gives code 002.
            Assert.Equal("ERR: 000, ERR: 002, text is not valid", Page(new http.SendMsg(), "userName", "demo", "password", "demo123", "to", "1"));
            Assert.Equal("ERR: 000, ERR: 001, wrong password.", Page(new http.SendMsg(), "userName", "demo", "password", "x", "text", "t", "to", "1"));
            Assert.Equal("ERR: 000, ERR: 003, API usage is currently disabled for your account.", Page(new http.SendMsg(), "userName", "shop", "password", "shop123", "text", "t", "to", "1"));
            // An iysStatus on an account whose permission management is not active is refused with
            // code 002.
            Assert.Equal("ERR: 000, ERR: 002, permission management system is not active. check iysStatus", Page(new http.SendMsg(), "userName", "agency", "password", "agency123", "text", "t", "to", "1", "iysStatus", "OptIn"));
        }

        [Fact]
        public void RecipientsComeFromAddressListsAndListRecipients()
        {
            AddressListManager lists = Context.AddressListManager;
            // One list belongs to user 1001 and one to user 1004, so the job below names entries
            // from both owners.
            int listId = lists.AddressList_Create(new AddressList { UserId = 1001, ListName = "jobs " + Guid.NewGuid() }).ListId;
            int otherUsersList = lists.AddressList_Create(new AddressList { UserId = 1004, ListName = "jobs " + Guid.NewGuid() }).ListId;
            lists.AddressListRecipient_Create(new AddressListRecipient { UserId = 1001, MobilePhone = "905330000051", Name = "Ayse" }, listId);
            int secondId = lists.AddressListRecipient_Create(new AddressListRecipient { UserId = 1001, MobilePhone = "905330000052" }, listId).ListRecipientId;
            int otherId = lists.AddressListRecipient_Create(new AddressListRecipient { UserId = 1004, MobilePhone = "905330000053" }, otherUsersList).ListRecipientId;

            XmlDocument answer = Call("<processmessage><message><type>sms</type><senderid>DEMO</senderid><content>liste</content><recipientFromList>" + listId + ";" + otherUsersList + "</recipientFromList></message>"
                + "<message><type>sms</type><senderid>DEMO</senderid><content>alici</content><recipientFromListRecipient>" + secondId + ";" + otherId + "</recipientFromListRecipient></message></processmessage>");
            string[] jobIds = answer.SelectNodes("//processMessage/message").Cast<XmlNode>().Select(n => n.InnerText).ToArray();

            // Only the entries created under UserId 1001 come back: the whole own list for the
            // first job, and just secondId for the second. The 1004 list and recipient are left
            // out.
            Assert.Equal(new[] { "905330000051", "905330000052" }, Addresses(jobIds[0]));
            Assert.Equal(new[] { "905330000052" }, Addresses(jobIds[1]));
        }

        [Fact]
        public void JobsWithPermissionStatusesNeedPermissionManagement()
        {
            var message = new ProcessMessage { SenderId = "AGENCY", Content = "izin", IysStatus = EIysStatus.Permitted, KVKKStatus = EKVKKStatus.WhiteList };

            // Calls the job API directly for user 1004, with no login step; the Permitted status
            // needs permission management, which is not active for that account.
            ProcessMessageResult result = new ZenneNia.WebService.API().SoapProcessJob(new[] { message }, 1004, "127.0.0.1").Single();

            Assert.False(result.IsSuccessful);
            Assert.Contains("permission management", result.Exception.Message);
        }

        [Fact]
        public void AdminAddsSubUsersAndChangesPasswordsOnlyForItselfItsSubUsersOrAsAdministrator()
        {
            // Eight hex characters of a new GUID keep the user name unique across runs.
            string name = "kid" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // addUser answers with the new user's id as plain text. The user is made under the
            // calling account, 1004, and the redirectUrl is kept in its settings.
            string newId = Page(new admin.AdminService(), "userName", "agency", "password", "agency123", "serviceType", "addUser", "newUserName", name, "newUserPassword", "p1", "redirectUrl", "http://127.0.0.1/back");
            SMSCenter.Users.User created = Context.Users.GetUser(int.Parse(newId));
            Assert.Equal(name, created.UserName);
            Assert.Equal(1004, created.MainUserId);
            Assert.Equal("http://127.0.0.1/back", created.Settings.RedirectUrl);

            // The parent account may change the sub-user's password, and so may the user itself on
            // the next line.
            Assert.Equal("ok", Page(new admin.AdminService(), "userName", "agency", "password", "agency123", "serviceType", "updatePassword", "userId", newId, "newPassword", "p2"));
            Assert.Equal("ok", Page(new admin.AdminService(), "userName", name, "password", "p2", "serviceType", "updatePassword", "userId", newId, "newPassword", "p3"));
            // The sub-user is refused for user 1002, which it neither is nor administers.
            Assert.Equal("ERR: 000, ERR: 003, You are not the administrator of this user.", Page(new admin.AdminService(), "userName", name, "password", "p3", "serviceType", "updatePassword", "userId", "1002", "newPassword", "x"));
            // The demo account may also change it, which the test name counts as administrator
            // access.
            Assert.Equal("ok", Page(new admin.AdminService(), "userName", "demo", "password", "demo123", "serviceType", "updatePassword", "userId", newId, "newPassword", "p4"));
            Assert.Equal("ERR: 000, ERR: 002, serviceType is not valid.", Page(new admin.AdminService(), "userName", name, "password", "p4", "serviceType", "x"));
        }
    }
}
