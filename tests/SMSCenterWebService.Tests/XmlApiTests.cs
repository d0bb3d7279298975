/*
 * Drives the XML API by building packet strings and passing them straight to ExecuteRequest, with
 * no HTTP involved. Answers are read back with XPath. Call, Text and SetInbox are internal so
 * WebServiceTests can reuse SetInbox to seed inboxes. Every answer's root element carries a type
 * attribute of "ok" or "error", and failures put their code under /packet/error/code. Several
 * tests confirm the API's side effects by reading users and messages straight from the shared
 * Context.
 */
using System;
using System.Linq;
using System.Xml;
using SMSCenter.Gateway.Incoming;
using SMSCenter.Gateway.Messages;
using Xunit;
using static SMSCenter.MainSystem;

namespace SMSCenterWebService.Tests
{
    [Collection("SMSCenter core")]
    public class XmlApiTests
    {
        /// <summary>
        /// Credentials travel as attributes of the auth element. The other form, a sessionId child
        /// element, is built inline at 228 and 321.
        /// </summary>
        internal const string DemoAuth = "<header><auth userName=\"demo\" password=\"demo123\"/></header>";
        internal const string AgencyAuth = "<header><auth userName=\"agency\" password=\"agency123\"/></header>";

        internal static XmlDocument Call(string body, string header = DemoAuth)
        {
            // Wraps the caller's header and body in a packet root. The second argument is the
            // client address handed to the API.
            return new ZenneNia.XmlWebService.API().ExecuteRequest("<packet>" + header + "<body>" + body + "</body></packet>", "127.0.0.1");
        }

        internal static string Text(XmlNode node, string xpath)
        {
            XmlNode found = node.SelectSingleNode(xpath);
            // Returns null rather than an empty string when the node is missing, so an assertion
            // can tell an absent element from an empty one.
            return found == null ? null : found.InnerText;
        }

        /// <summary>Marks the user's unread messages read, then stores the given ones as the user's new incoming messages.</summary>
        internal static void SetInbox(int userId, params IncomingMessage[] messages)
        {
            // Unread messages returned for both flag values, false and true, are marked read
            // first, so messages left by earlier tests never show up in the inbox being checked.
            foreach (IncomingMessage read in Context.Gateway.Incoming.GetUnread(userId, false, m => true).Concat(Context.Gateway.Incoming.GetUnread(userId, true, m => true)))
                read.IsRead = true;
            foreach (IncomingMessage message in messages)
            {
                message.UserId = userId;
                message.RecipientAddress = "4440000";
                Context.Gateway.Incoming.SaveIncomingMessage(message);
            }
        }

        private static string ErrorCode(XmlDocument answer)
        {
            // The type attribute is asserted before reading the code, so a successful answer fails
            // the test instead of yielding a null code.
            Assert.Equal("error", answer.DocumentElement.GetAttribute("type"));
            return Text(answer, "/packet/error/code");
        }

        [Fact]
        public void OpenSessionGivesASessionIdThatAuthenticatesLaterRequests()
        {
            // The session id from opensession replaces the user name and password in the header of
            // the next request.
            string sessionId = Text(Call("<opensession/>"), "/packet/sessionId");

            XmlDocument answer = Call("<getaccountinfo/>", "<header><auth><sessionId>" + sessionId + "</sessionId></auth></header>");

            Assert.Equal("ok", answer.DocumentElement.GetAttribute("type"));
            Assert.Equal("DEMO,DEMOSHOP", Text(answer, "/packet/accountInfo/originators"));
        }

        [Fact]
        public void AccountInfoShowsCreditAndServerInfoNamesTheApi()
        {
            decimal credit = Context.Users.GetUser(1001).Credit;

            Assert.Equal(credit, decimal.Parse(Text(Call("<accountinfo/>"), "/packet/accountInfo/credit"), System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal("/services/xml", Text(Call("<getserverinfo/>"), "/packet/serverInfo/apiName"));
        }

        [Fact]
        public void SendMessageAnswersAnIdPerRecipientAndGroupedMessagesAnswerMessageIds()
        {
            // Semicolon-separated recipients each get an id of the form ten digits, a dash, ten
            // digits: the message id, then the recipient id (see 274). The stored text shows
            // Turkish letters replaced by ASCII ones.
            XmlDocument single = Call("<sendmessage><type>sms</type><from>DEMO</from><to>905300000001;905300000002</to><content>Şişli</content></sendmessage>");
            string[] ids = single.SelectNodes("/packet/msgIdList/msgId").Cast<XmlNode>().Select(n => n.InnerText).ToArray();
            Assert.Equal(2, ids.Length);
            Assert.All(ids, id => Assert.Matches(@"^\d{10}-\d{10}$", id));
            Message sent = Context.Gateway.Messages.GetMessage(int.Parse(ids[0].Split('-')[0]));
            Assert.Equal("Sisli", sent.Text);

            // With useGrouping, each successful message answers a single message id. A recipient's
            // element text becomes that recipient's own text, also converted to ASCII, and a
            // recipient with no text stores null. The second message gives no sender, so it gets
            // the user's first originator.
            XmlDocument grouped = Call("<sendmessages useGrouping=\"1\"><message><type>sms</type><senderid>DEMOSHOP</senderid><recipients>"
                + "<recipient address=\"905300000003\" friendlyName=\"Ali\">Sayın Ali</recipient><recipient address=\"905300000004\"/></recipients><content>Genel</content></message>"
                + "<message><type>unicodesms</type><to>905300000005</to><content>Çay</content></message></sendmessages>");
            XmlNodeList messages = grouped.SelectNodes("/packet/messages/message[@isSuccessful='1']/msgIdList/msgId");
            Assert.Equal(2, messages.Count);
            Message first = Context.Gateway.Messages.GetMessage(int.Parse(messages[0].InnerText));
            Assert.Equal(new[] { "Sayin Ali", null }, first.Recipients.Select(r => r.Text).ToArray());
            Assert.Equal("DEMO", Context.Gateway.Messages.GetMessage(int.Parse(messages[1].InnerText)).FromName);

            // The sendmessage2 command answers one id for a single recipient, in the same shape as
            // sendmessage.
            Assert.Single(Call("<sendmessage2><type>sms</type><to>905300000006</to><content>iki</content></sendmessage2>").SelectNodes("/packet/msgIdList/msgId"));
        }

        [Fact]
        public void MessageStatusAnswersGroupedAndRecipientIdsAndDetailedStatusListsTheRecipients()
        {
            // Commas also separate recipients. Because grouping is on, a single message id is
            // returned for both.
            string messageId = Text(Call("<sendmessage useGrouping=\"1\"><type>sms</type><to>905300000011,905300000012</to><content>durum</content></sendmessage>"), "/packet/msgIdList/msgId");
            Message sent = Context.Gateway.Messages.GetMessage(int.Parse(messageId));

            XmlDocument grouped = Call("<getstatus useGrouping=\"1\"><msgIdList><msgId>" + messageId + "</msgId></msgIdList></getstatus>");
            Assert.Equal(new[] { "905300000011", "905300000012" }, grouped.SelectNodes("//status/address").Cast<XmlNode>().Select(n => n.InnerText).ToArray());

            // The recipient-level id is built by zero-padding both numbers to ten digits. The
            // "bad" entry in the same list does not make the whole request fail.
            string recipientId = string.Format("{0:0000000000}-{1:0000000000}", sent.MessageId, sent.Recipients[1].RecipientId);
            XmlDocument byRecipient = Call("<getmessagestatus><msgIdList><msgId>" + recipientId + "</msgId><msgId>bad</msgId></msgIdList></getmessagestatus>");
            Assert.Equal("Waiting", Text(byRecipient, "//status/scode"));
            Assert.Equal("905300000012", Text(byRecipient, "//status/address"));

            XmlDocument detailed = Call("<getdetailedmessagestatus><msgId>" + messageId + "</msgId></getdetailedmessagestatus>");
            Assert.Equal("SMS", Text(detailed, "/packet/msgStatus/messageType"));
            // The detailed status holds one rcpStatus element per recipient of the grouped
            // message.
            Assert.Equal(2, detailed.SelectNodes("//rcpStatus").Count);
            Assert.Equal("Waiting", Text(detailed, "//rcpStatus/status"));
        }

        [Fact]
        public void InboxAndOptOutInboxAnswerUnreadMessagesUntilMovedPast()
        {
            var received = new DateTime(2026, 11, 5, 8, 0, 0);
            SetInbox(1004, new IncomingMessage { SenderAddress = "905311111111", Content = "bir", ReciveDate = received }, new IncomingMessage { SenderAddress = "905322222222", Content = "iki", ReciveDate = received.AddDays(1) },
                new IncomingMessage { SenderAddress = "905333333333", Content = "RET", ReciveDate = received, IsOptOut = true });

            // Only unread messages that are not opt-out are returned, in the order they were
            // received. The second query's date range keeps just the later one.
            XmlDocument inbox = Call("<getmessage count=\"5\"/>", AgencyAuth);
            Assert.Equal(new[] { "bir", "iki" }, inbox.SelectNodes("//message/content").Cast<XmlNode>().Select(n => n.InnerText).ToArray());
            Assert.Equal("iki", Text(Call("<getmessage from=\"2026-11-06\" to=\"2026-11-07\"/>", AgencyAuth), "//message/content"));

            // movenextmessage marks the oldest unread message read, so the next getmessage starts
            // at "iki".
            Call("<movenextmessage/>", AgencyAuth);
            Assert.Equal("iki", Text(Call("<getmessage/>", AgencyAuth), "//message/content"));

            Assert.Equal("RET", Text(Call("<getoptoutmessage/>", AgencyAuth), "//message/content"));
            // A count of 1 moves past the single opt-out message, which leaves the opt-out inbox
            // empty.
            Call("<moveoptoutnextmessage count=\"1\"/>", AgencyAuth);
            Assert.Empty(Call("<getoptoutmessage count=\"3\"/>", AgencyAuth).SelectNodes("//message").Cast<XmlNode>());
        }

        [Fact]
        public void PingAnswersAndBadPacketsGiveErrorPackets()
        {
            Assert.NotNull(Call("<ping/>").SelectSingleNode("/packet/ping"));
            // An empty request, an unterminated packet and a packet with no header each give their
            // own error code. An empty body and an unknown command are told apart in the same way.
            Assert.Equal("005", ErrorCode(new ZenneNia.XmlWebService.API().ExecuteRequest("", "127.0.0.1")));
            Assert.Equal("006", ErrorCode(new ZenneNia.XmlWebService.API().ExecuteRequest("<packet><header>", "127.0.0.1")));
            Assert.Equal("007", ErrorCode(new ZenneNia.XmlWebService.API().ExecuteRequest("<packet><body><ping/></body></packet>", "127.0.0.1")));
            Assert.Equal("1000", ErrorCode(Call("")));
            Assert.Equal("009", ErrorCode(Call("<dance/>")));
        }

        [Fact]
        public void AuthenticationFailuresGiveTheirErrorCodes()
        {
            // A wrong password, the users named frozen and shop, and a session id never issued
            // each fail with a distinct code before the body runs.
            Assert.Equal("002", ErrorCode(Call("<ping/>", "<header><auth userName=\"demo\" password=\"wrong\"/></header>")));
            Assert.Equal("003", ErrorCode(Call("<ping/>", "<header><auth userName=\"frozen\" password=\"frozen123\"/></header>")));
            Assert.Equal("022", ErrorCode(Call("<ping/>", "<header><auth userName=\"shop\" password=\"shop123\"/></header>")));
            Assert.Equal("001", ErrorCode(Call("<ping/>", "<header><auth><sessionId>" + Guid.NewGuid() + "</sessionId></auth></header>")));
        }

        [Fact]
        public void SenderIdMustBeOneOfTheUsersOriginatorsAndDefaultsToTheFirst()
        {
            // With one message, a sender outside the user's originators fails the whole request.
            // With several messages, only the bad message is marked isSuccessful='0' with its
            // code, while the other is sent under the default originator.
            Assert.Equal("1002", ErrorCode(Call("<sendmessage><type>sms</type><from>OTHER</from><to>905300000021</to><content>x</content></sendmessage>")));

            XmlDocument multi = Call("<sendmessage><message><type>sms</type><from>OTHER</from><to>905300000022</to><content>x</content></message>"
                + "<message><type>sms</type><to>905300000023</to><content>y</content></message></sendmessage>");
            Assert.Equal("1002", Text(multi, "/packet/messages/message[@isSuccessful='0']/error/code"));
            string id = Text(multi, "/packet/messages/message[@isSuccessful='1']/msgIdList/msgId");
            Assert.Equal("DEMO", Context.Gateway.Messages.GetMessage(int.Parse(id.Split('-')[0])).FromName);
        }

        [Fact]
        public void CreditIsCheckedAndTakenPerMessagePart()
        {
            // 161 characters exceed the 160-character single-part SMS, so the message costs two
            // parts. The credit drops from 3 to 1, and the second send needs 2 while only 1 is
            // left.
            Context.Users.GetUser(1004).Credit = 3;
            string twoParts = new string('a', 161);

            Assert.Equal("ok", Call("<sendmessage><type>sms</type><to>905300000031</to><content>" + twoParts + "</content></sendmessage>", AgencyAuth).DocumentElement.GetAttribute("type"));
            Assert.Equal(1m, Context.Users.GetUser(1004).Credit);

            Assert.Equal("1001", ErrorCode(Call("<sendmessage><type>sms</type><to>905300000032</to><content>" + twoParts + "</content></sendmessage>", AgencyAuth)));
            // The refused send leaves the credit unchanged; nothing is taken when the check fails.
            Assert.Equal(1m, Context.Users.GetUser(1004).Credit);
        }

        [Theory]
        [InlineData(RecipientStatus.Delivered, "Delivered", true)]
        [InlineData(RecipientStatus.Failed, "Error", true)]
        [InlineData(RecipientStatus.Uncertain, "Waiting", false)]
        public void GatewayStatusesAreAnsweredAsDeliveredErrorOrWaiting(RecipientStatus gatewayStatus, string apiStatus, bool hasDate)
        {
            string id = Text(Call("<sendmessage><type>sms</type><to>905300000041</to><content>rapor</content></sendmessage>"), "/packet/msgIdList/msgId");
            Message sent = Context.Gateway.Messages.GetMessage(int.Parse(id.Split('-')[0]));
            // Feeds the gateway a status report matched by the recipient's RemoteMsgId, as a
            // delivery report would be.
            Context.Gateway.Messages.UpdateIncomingMessageStatus(new SMSCenter.Gateway.Messages.MessageStatus { RemoteMsgId = sent.Recipients[0].RemoteMsgId, Status = gatewayStatus, StatusDate = new DateTime(2026, 12, 1, 12, 0, 0) });

            XmlDocument answer = Call("<getstatus><msgIdList><msgId>" + id + "</msgId></msgIdList></getstatus>");

            // Delivered and Failed map to "Delivered" and "Error", each with its date, while
            // Uncertain stays "Waiting" with an empty date. In every case ecode carries the
            // gateway status's numeric value.
            Assert.Equal(apiStatus, Text(answer, "//status/scode"));
            Assert.Equal(((int)gatewayStatus).ToString(), Text(answer, "//status/ecode"));
            Assert.Equal(hasDate ? "2026-12-01 12:00:00" : "", Text(answer, "//status/date"));
        }
    }
}
