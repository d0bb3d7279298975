/*
 * Drives the incoming-message entry points: Ralrovan push services, PIMS and Avea reception and
 * delivery-report services, the ServiceBooster callback, Vodafone pollers and the routing and
 * permission lookups. Each test checks the outcome in the shared gateway: user inboxes, alert
 * mails, auto-replies, opt-out records and forwards. IncomingRemote runs a local HTTP listener
 * that records every SOAP forward sent to a user's receiver and serves queued Vodafone messages.
 * Every test instance creates and disposes its own listener. Tests in the "SMSCenter core"
 * collection run one at a time, so listener instances never compete for the port, and NewSender
 * gives each test unused numbers so inbox lookups by sender see only that test's messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using SMSCenter.DBJob.InteractiveMessage;
using SMSCenter.Gateway.Incoming;
using SMSCenter.Gateway.Messages;
using SMSCenterWebService.IncomingServices.Vodafone;
using Xunit;
using static SMSCenter.MainSystem;

namespace SMSCenterWebService.Tests
{
    /// <summary>The remote ends the incoming services talk to, served by the tests on 127.0.0.1:18106: the customer's
    /// receiver (any SOAP call is recorded and answered empty) and the Vodafone HTTP SMS gateway (/vodafone, getSms).</summary>
    internal sealed class IncomingRemote : IDisposable
    {
        /// <summary>
        /// The listener prefix and the base of every receiver URL the tests configure.
        /// </summary>
        public const string Url = "http://127.0.0.1:18106/";
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// One line per SOAP call, written by the Serve thread and read by the test thread, so both
        /// sides lock it.
        /// </summary>
        private readonly List<string> received = new List<string>();
        /// <summary>
        /// Pending message XML per Vodafone user name; a poll returns everything queued and empties
        /// the list.
        /// </summary>
        private readonly Dictionary<string, List<string>> vodafoneQueues = new Dictionary<string, List<string>>();

        public IncomingRemote()
        {
            listener.Prefixes.Add(Url);
            listener.Start();
            // A background thread, so a loop still waiting in GetContext does not keep the test
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void QueueVodafone(string userName, string id, string sender, string body)
        {
            lock (vodafoneQueues)
            {
                if (!vodafoneQueues.ContainsKey(userName)) vodafoneQueues[userName] = new List<string>();
                // The date is the current local time in ddMMyyyyHHmmss form, for example 14
                // characters of day, month, year, hour, minute and second.
                vodafoneQueues[userName].Add(string.Format("<message><message-id>{0}</message-id><message-date>{1:ddMMyyyyHHmmss}</message-date><sender-gsm>{2}</sender-gsm><message-body>{3}</message-body></message>", id, DateTime.Now, sender, body));
            }
        }

        /// <summary>The calls received so far whose text holds all the parts (waits up to 10 s for the first).</summary>
        public List<string> Received(params string[] parts)
        {
            // Checks up to 100 times at 100 ms intervals, about 10 s in total, and returns as soon
            // as at least one matching call has been recorded.
            for (int i = 0; i < 100; i++)
            {
                lock (received)
                {
                    var found = received.Where(r => parts.All(r.Contains)).ToList();
                    // On the last try the list is returned even if empty, so callers'
                    // Assert.Single fails with an empty list instead of hanging.
                    if (found.Count > 0 || i == 99) return found;
                }
                Thread.Sleep(100);
            }
            return null;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener; returning here ends the
                // thread.
                try { context = listener.GetContext(); } catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string answer;
                if (context.Request.Url.AbsolutePath == "/vodafone")
                {
                    // The poller posts a form-encoded body; a missing username falls back to an
                    // empty key, which matches no queue and gets an empty message-context.
                    var form = HttpUtility.ParseQueryString(body);
                    lock (vodafoneQueues)
                    {
                        List<string> queue;
                        vodafoneQueues.TryGetValue(form["username"] ?? "", out queue);
                        answer = "<message-context>" + (queue == null ? "" : string.Concat(queue)) + "</message-context>";
                        // Clearing after serving means each queued message is handed out by one
                        // poll only; a second copy in an inbox must come from the poller itself.
                        if (queue != null) queue.Clear();
                    }
                }
                else
                {
                    // SOAPAction arrives quoted, so the quotes are trimmed; the recorded line
                    // holds path, action and body so Received can filter on receiver path, method
                    // name and content.
                    string action = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
                    lock (received) received.Add(context.Request.Url.AbsolutePath + " " + action + " " + body);
                    // The response element is the action's last path segment plus "Response":
                    // ".../NewIncomingMessageV2" gives NewIncomingMessageV2Response, and an action
                    // with no '/' gives LastIndexOf −1 + 1 = 0, which keeps the whole action.
                    answer = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + action.Substring(action.LastIndexOf('/') + 1) + "Response xmlns=\"http://tempuri.org/\"/></soap:Body></soap:Envelope>";
                    context.Response.ContentType = "text/xml; charset=utf-8";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Closing the listener makes GetContext throw in Serve, which ends the background
            // loop.
            listener.Close();
        }
    }

    /// <summary>The incoming operator services (Ralrovan pushes, PIMS notifications, ServiceBooster callback, Vodafone
    /// pollers) on the core stand-in loaded from App_Data; the users' receivers point at <see cref="IncomingRemote"/>.</summary>
    [Collection("SMSCenter core")]
    public class IncomingTests : IDisposable
    {
        private const string RalrovanNamespace = "http://smsgateway2.example/sections/service/ralrovan";
        private readonly IncomingRemote remote = new IncomingRemote();
        /// <summary>
        /// Static and advanced with Interlocked, so instances running in parallel still get
        /// distinct sender numbers.
        /// </summary>
        private static int lastNumber = 1000;

        public IncomingTests()
        {
            // Runs before the receiver URLs are set, so the URLs below are applied on top of the
            // restored configuration.
            ClientConfiguration.Restore();
            foreach (int userId in new[] { 1001, 1002 })
            {
                var settings = Context.Users.GetUser(userId).Settings;
                // Each user has its own receiver and shell paths, so the recorded path shows which
                // user's receiver a forward reached.
                settings.IncomingReceiverServiceUrl = IncomingRemote.Url + "Receiver" + userId + ".asmx";
                settings.IncomingReceiverServiceUrlShell2313 = IncomingRemote.Url + "Shell" + userId + ".asmx";
            }
        }

        public void Dispose()
        {
            remote.Dispose();
        }

        /// <summary>A sender number no other test uses.</summary>
        private static string NewSender()
        {
            // The first call increments 1000 to 1001 and gives "9053299" + "01001" =
            // "905329901001", a 12-digit number.
            return "9053299" + Interlocked.Increment(ref lastNumber).ToString("00000");
        }

        private static string Push(params string[] sms)
        {
            return "<PUSHSERVICE><ROUTE_OBJECT_LIST>" + string.Concat(sms) + "</ROUTE_OBJECT_LIST></PUSHSERVICE>";
        }

        private static string Sms(string code, string sender, string destination, string content)
        {
            // A fresh GUID per SMS keeps every message id distinct; the message date is fixed
            // because no test checks it.
            return string.Format("<SMS><MSG_CODE>{0}</MSG_CODE><MSG_ID>{1}</MSG_ID><MSG_DATE>101226134500</MSG_DATE><CONTENT>{2}</CONTENT><SRC_MSISDN>{3}</SRC_MSISDN><DST_MSISDN>{4}</DST_MSISDN></SMS>", code, Guid.NewGuid().ToString("N"), content, sender, destination);
        }

        private static List<IncomingMessage> Inbox(int userId, bool optOut, string sender)
        {
            // The second argument selects the opt-out inbox instead of the normal one; filtering
            // by sender keeps other tests' messages out of the result.
            return Context.Gateway.Incoming.GetUnread(userId, optOut, m => m.SenderAddress == sender);
        }

        private static List<Message> SentTo(int userId, string address)
        {
            return Context.Gateway.Messages.GetMessages(m => m.UserId == userId && m.Recipients.Any(r => r.Address == address));
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Waits up to about 10 s and never fails on its own; a timed-out condition shows up in
            // the caller's following asserts.
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
        }

        private static NotifySmsReceptionRequest Reception(string sender, string activationNumber, string text)
        {
            return new NotifySmsReceptionRequest { SessionId = Guid.NewGuid().ToString("N"), SmsServiceActivationNumber = activationNumber, SenderAddress = new Address { Msisdn = sender }, Message = text };
        }

        [Fact]
        public void RalrovanPushIsRoutedSavedAlertedAutoRepliedAndForwardedToTheUsersReceiver()
        {
            string sender = NewSender();

            string answer = new IncomingServices.Ralrovan.DispatchSMS().dispatchSMS(Push(Sms("5133", sender, "5133", "DEMO bilgi")));

            Assert.Equal("OK", answer);
            // One test follows a push through routing, saving to user 1001's inbox, an alert mail
            // carrying the saved id, the auto-reply and the forward to the receiver.
            IncomingMessage saved = Assert.Single(Inbox(1001, false, sender));
            Assert.Contains(Context.Gateway.Incoming.AlertMails, m => m.MailAddress == "demo-inbox@example.com" && m.MessageId == saved.MessageId);
            Assert.Equal("Mesajiniz alindi, tesekkurler.", Assert.Single(SentTo(1001, sender)).Text);
            string forward = Assert.Single(remote.Received("/Receiver1001.asmx", "NewIncomingMessageV2", sender));
            // The forward must carry the same message id the inbox assigned.
            Assert.Contains("<messageId>" + saved.MessageId + "</messageId>", forward);
        }

        [Fact]
        public void RalrovanPushWhoseForwardFailsIsRolledBack()
        {
            string sender = NewSender();
            // Nothing listens on port 1, so the forward fails; the NOK answer and the empty inbox
            // show the saved message was removed again.
            Context.Users.GetUser(1002).Settings.IncomingReceiverServiceUrl = "http://127.0.0.1:1/Receiver.asmx";

            Assert.StartsWith("NOK", new IncomingServices.Ralrovan.DispatchSMS().dispatchSMS(Push(Sms("4848", sender, "4848", "Siparis"))));

            Assert.Empty(Inbox(1002, false, sender));
        }

        [Fact]
        public void Ralrovan2313PushWhoseForwardFailsKeepsItsMessagesAndAnswersOk()
        {
            string first = NewSender(), second = NewSender();
            // Here the shell receiver is unreachable, yet the 2313 service must still answer OK
            // and keep both messages.
            Context.Users.GetUser(1001).Settings.IncomingReceiverServiceUrlShell2313 = "http://127.0.0.1:1/Shell.asmx";

            Assert.Equal("OK", new IncomingServices.Ralrovan._2313.DispatchSMS().dispatchSMS(Push(Sms("2313", first, "2313", "DEMO katil"), Sms("2313", second, "2313", "DEMO katil"))));

            // Messages on this path are stored with the sender's first digit removed, for example
            // "905329901001" becomes "05329901001".
            Assert.Single(Inbox(1001, false, first.Substring(1)));
            Assert.Single(Inbox(1001, false, second.Substring(1)));
        }

        [Fact]
        public void Ralrovan5650PushOptsTheSenderOutAndGoesOnAfterARefusedSms()
        {
            string unknown = NewSender(), sender = NewSender();

            // The first SMS has no known keyword and is refused; the second must still be
            // processed, and the push as a whole answers OK.
            string answer = new IncomingServices.Ralrovan._5650.DispatchSMS().dispatchSMS(Push(Sms("5650", unknown, "5650", "XYZ bilgi"), Sms("5650", sender, "5650", "RET DEMO")));

            Assert.Equal("OK", answer);
            string stored = sender.Substring(1);
            // RET followed by a brand is an opt-out, so the message goes to the opt-out inbox with
            // IYS type OptOut.
            IncomingMessage optOut = Assert.Single(Inbox(1001, true, stored));
            Assert.Equal(IncomingMessageIYSType.OptOut, ((IncomingMessageIYS)optOut).IYSType);
            // The confirmation sent back is in the OptOut category and uses the brand named in the
            // SMS as its sender name.
            Message reply = Assert.Single(SentTo(1001, stored));
            Assert.Equal(MessageCategory.OptOut, reply.MessageCategory);
            Assert.Equal("DEMO", reply.FromName);
            Assert.Single(remote.Received("/Receiver1001.asmx", "NewIncomingMessageV2", stored));
        }

        [Fact]
        public void Ralrovan2313PushIsSavedThroughThePermissionDbAndForwardedToTheShellReceiver()
        {
            string sender = NewSender();

            Assert.Equal("OK", new IncomingServices.Ralrovan._2313.DispatchSMS().dispatchSMS(Push(Sms("2313", sender, "2313", "DEMO katil"))));

            Assert.Single(Inbox(1001, false, sender.Substring(1)));
            Assert.Single(remote.Received("/Shell1001.asmx", "NewIncomingMessageV2", sender.Substring(1)));
        }

        [Fact]
        public void PopupPushIsAppendedToTheReportFile()
        {
            string sender = NewSender();

            Assert.Equal("OK", new IncomingServices.Ralrovan.Popup.DispatchSMS().dispatchSMS(Push(Sms("5555", sender, "5555", "501_M_EVET_M_"))));

            // The popup service appends to a report file rather than an inbox, so the sender
            // number is looked for in that file.
            Assert.Contains(sender, File.ReadAllText(SMSCenter.SystemContext.ResolvePath("App_Data/PopupReports.txt")));
        }

        [Fact]
        public void ServiceBoosterCallbackUpdatesTheRecipientOfTheTransaction()
        {
            var service = new IncomingServices.Ralrovan.AsyncRespServer();

            // A known transaction id updates one recipient and returns 1; an unknown id updates
            // nothing and returns 0.
            Assert.Equal(1, service.sendServiceBoosterAsyncResponse("DELIVERED", "TX-501-2", "905324445566", "V1"));
            Assert.Equal(0, service.sendServiceBoosterAsyncResponse("DELIVERED", "TX-UNKNOWN", "905324445566", "V1"));
            Assert.Equal("DELIVERED", Context.DbJobCommander.InteractiveMessage.Recipient_ReadByTransactionId("TX-501-2", "").MessageStatus);
        }

        [Fact]
        public void Pims3396ReceptionIsForwardedToTheSetReceiverAndDeliveryReportsReachTheRecipient()
        {
            string sender = NewSender();
            var service = new PimsPartnerSmsNotification3396();

            NotifySmsReceptionResponse received = service.NotifySmsReception(Reception(sender, "3396", "Merhaba avea"));

            // With XML serialization an enum value is written only when its Specified flag is
            // true, so the flag must be set for the result code to reach the caller.
            Assert.True(received.resultCodeSpecified);
            Assert.Equal(SmsNotificationServiceResultCode.OK, received.resultCode);
            IncomingMessage saved = Assert.Single(Inbox(1001, false, sender));
            Assert.Contains(Context.Gateway.Incoming.AlertMails, m => m.MailAddress == "avea-3396@example.com" && m.MessageId == saved.MessageId);
            // User 1001's normal receiver URL is not used on this path; the forward goes to the
            // receiver set for the 3396 service.
            Assert.Single(remote.Received("/Receiver3396.asmx", "NewIncomingMessageV2", sender, "<messageId>" + saved.MessageId + "</messageId>"));

            var sent = new Message(1001, "sms") { Text = "kampanya" };
            MessageRecipient recipient = sent.AddRecipient(sender);
            Context.Gateway.Messages.SaveMessage(sent);
            // The report's MessageKey is the recipient's RemoteMsgId, which is how the service
            // finds the recipient of the message just saved.
            var report = new NotifySmsDeliveryReportRequest { MessageKey = recipient.RemoteMsgId, DeliveryInformation = new SmsDeliveryInformation { Address = new Address { Msisdn = sender }, SmsDeliveryStatus = SmsDeliveryStatus.DeliveryImpossible, SmsDeliveryStatusSpecified = true } };
            NotifySmsDeliveryReportResponse reported = service.NotifySmsDeliveryReport(report);

            Assert.True(reported.resultCodeSpecified);
            // With the 3396 service, DeliveryImpossible maps to Undeliverable.
            Assert.Equal(RecipientStatus.Undeliverable, recipient.Status);
            new AveaService.PimsPartnerSmsNotification().NotifySmsDeliveryReport(report);
            // The older service maps the same report to Cancelled, so the two services map this
            // status differently.
            Assert.Equal(RecipientStatus.Cancelled, recipient.Status);
        }

        [Fact]
        public void OldAveaServiceForwardsWithTheReceiveDate()
        {
            string sender = NewSender();

            NotifySmsReceptionResponse answer = new AveaService.PimsPartnerSmsNotification().NotifySmsReception(Reception(sender, "3396", "SHOP iade"));

            Assert.Equal(SmsNotificationServiceResultCode.OK, answer.resultCode);
            string forward = Assert.Single(remote.Received("/Receiver1002.asmx", "/NewIncomingMessage", sender));
            // Only the UTC date part of receiveDate is compared, since the exact time of receipt
            // is not known to the test.
            Assert.Contains("<receiveDate>" + DateTime.UtcNow.ToString("yyyy-MM-dd"), forward);
        }

        [Fact]
        public void OldAveaServiceAnswersReportsAndReceptionsArrivingTogether()
        {
            var report = new NotifySmsDeliveryReportRequest { MessageKey = "none", DeliveryInformation = new SmsDeliveryInformation { Address = new Address { Msisdn = NewSender() } } };
            var answers = new SmsNotificationServiceResultCode[40];

            // Forty calls run in parallel; even indexes send a delivery report with an unknown key
            // and odd indexes send a reception, and every call must answer OK.
            System.Threading.Tasks.Parallel.For(0, answers.Length, i => answers[i] = i % 2 == 0
                ? new AveaService.PimsPartnerSmsNotification().NotifySmsDeliveryReport(report).resultCode
                : new AveaService.PimsPartnerSmsNotification().NotifySmsReception(Reception(NewSender(), "3396", "bilgi")).resultCode);

            Assert.All(answers, answer => Assert.Equal(SmsNotificationServiceResultCode.OK, answer));
        }

        [Fact]
        public void Pims5650OptOutGoesToTheOptOutInboxAndPims2313ToTheShellReceiver()
        {
            string optOut = NewSender(), shell = NewSender();

            new IncomingServices.Avea._5650.PimsPartnerSmsNotification().NotifySmsReception(Reception(optOut, "5650", "RET DEMO"));
            new IncomingServices.Avea._2313.PimsPartnerSmsNotification().NotifySmsReception(Reception(shell, "2313", "DEMO merhaba"));

            // The Avea path stores the sender with its first two digits removed, for example
            // "905329901001" becomes "5329901001".
            string stored = optOut.Substring(2);
            Assert.Single(Inbox(1001, true, stored));
            // The opt-out reply may appear only after the reception call returns, so the test
            // waits for it before asserting.
            WaitFor(() => SentTo(1001, stored).Any());
            Assert.Equal(MessageCategory.OptOut, Assert.Single(SentTo(1001, stored)).MessageCategory);
            Assert.Single(remote.Received("/Receiver1001.asmx", stored));
            Assert.Single(remote.Received("/Shell1001.asmx", shell.Substring(2)));
        }

        [Fact]
        public void VodafonePollerHandlesEachQueuedMessageOnce()
        {
            string sender = NewSender();
            // The config file is written before the dispatcher is created, so it is in place when
            // the dispatcher starts; DispatchSecond is 1.
            File.WriteAllText(SMSCenter.SystemContext.ResolvePath("IncomingTestVodafoneConfig.xml"),
                "<VodafoneConfig><UserName>vftest</UserName><Password>pw</Password><ShortNumber>4545</ShortNumber><ServiceUrl>" + IncomingRemote.Url + "vodafone</ServiceUrl><DispatchSecond>1</DispatchSecond></VodafoneConfig>");
            remote.QueueVodafone("vftest", "880101", sender, "Merhaba");

            // The dispatcher is not kept in a variable; its polling goes on after construction.
            new VodafoneIncomingMessageDispatcher();
            WaitFor(() => Inbox(1001, false, sender).Any());
            // After the first message arrives the test waits 2.5 s more, enough for further polls,
            // so a message handled twice would show up as a second inbox entry.
            Thread.Sleep(2500);

            IncomingMessage saved = Assert.Single(Inbox(1001, false, sender));
            Assert.Equal("880101", saved.RemoteMsgId);
            Assert.Equal("4545", saved.RecipientAddress);
            Assert.Single(remote.Received("/Receiver1001.asmx", "NewIncomingMessageV2", sender, "<fromOperator>vodafone</fromOperator>"));
        }

        [Fact]
        public void VodafoneOptOutPollerGoesOnAfterAMessageWhoseForwardFails()
        {
            string first = NewSender(), second = NewSender();
            // User 1002's receiver is unreachable, so the first message's forward fails.
            Context.Users.GetUser(1002).Settings.IncomingReceiverServiceUrl = "http://127.0.0.1:1/Receiver.asmx";
            File.WriteAllText(SMSCenter.SystemContext.ResolvePath("IncomingTestVodafoneOptOutConfig.xml"),
                "<VodafoneOptOutConfig><UserName>vfopttest</UserName><Password>pw</Password><ShortNumber>5650</ShortNumber><ServiceUrl>" + IncomingRemote.Url + "vodafone</ServiceUrl><DispatchSecond>1</DispatchSecond></VodafoneOptOutConfig>");
            remote.QueueVodafone("vfopttest", "880201", first, "SHOP bilgi");
            remote.QueueVodafone("vfopttest", "880202", second, "DEMO bilgi");

            new VodafoneOptOutMessageDispatcher();
            WaitFor(() => Inbox(1001, false, second).Any());

            // The first message is still saved for 1002, and the second, queued behind it, must
            // also be handled.
            Assert.Single(Inbox(1002, false, first));
            Assert.Single(Inbox(1001, false, second));
        }

        [Fact]
        public void RouteWithKeywordBeatsRouteKeyAndChannelAndNoRouteGivesNoUser()
        {
            IncomingGateway incoming = Context.Gateway.Incoming;

            // The route with the keyword "rest" on 4545 wins over the route without a keyword; the
            // next line gives the same channel in upper case.
            Assert.Equal(955985322, incoming.GetMessageRouteResult("vodafone", "rest bilgi", "4545").UserId);
            Assert.Equal(1001, incoming.GetMessageRouteResult("VODAFONE", "bilgi", "4545").UserId);
            Assert.Equal(1002, incoming.GetMessageRouteResult("Avea", "SHOP iade", "3396").UserId);
            // When no route matches, UserId is 0 and RouteKey repeats the short number that was
            // looked up.
            IncomingRouteResult none = incoming.GetMessageRouteResult("vodafone", "bilgi", "9999");
            Assert.Equal(0, none.UserId);
            Assert.Equal("9999", none.RouteKey);
        }

        [Fact]
        public void PermissionDbClassifiesByWordsAndRefusesAnUnknownKeyword()
        {
            var permissionDb = Context.Users.PermissionDb;
            int messageId = 0, userId = 0;
            byte iysType = 0;
            string code = null;
            // Every call writes into the same out variables, so each assert below reads the values
            // from the insert just before it.
            Func<string, string, int> insert = (shortNumber, text) => permissionDb.InsertPermissionDbIncomingMessage(
                new IncomingMessageIYS { SenderAddress = NewSender(), RecipientAddress = shortNumber, Content = text }, text, out messageId, out userId, out iysType, out code);

            // A successful insert returns 1 and reports the IYS type and owning user found from
            // the words.
            Assert.Equal(1, insert("5650", "demo evet"));
            Assert.Equal(IncomingMessageIYSType.OptIn, (IncomingMessageIYSType)iysType);
            Assert.Equal(1001, userId);
            // The opt-out word is written with the Turkish capital İ and must still be recognized.
            Assert.Equal(1, insert("5650", "İPTAL SHOP"));
            Assert.Equal(IncomingMessageIYSType.OptOut, (IncomingMessageIYSType)iysType);
            Assert.Equal(1002, userId);
            Assert.Equal(1, insert("5650", "SHOP fiyat"));
            Assert.Equal(IncomingMessageIYSType.Related, (IncomingMessageIYSType)iysType);
            // RET with no brand, and any text on short number 2313, are refused with −1.
            Assert.Equal(-1, insert("5650", "RET"));
            Assert.Equal(-1, insert("2313", "DEMO bilgi"));
        }

        [Fact]
        public void OptOutOfAUserWithoutPermissionManagementIsSavedAndForwardedWithoutOptOutReply()
        {
            string sender = NewSender();

            // SHOP belongs to user 1002; the opt-out is saved and forwarded but sends no
            // OptOut-category reply.
            new IncomingServices.Ralrovan._5650.DispatchSMS().dispatchSMS(Push(Sms("5650", sender, "5650", "RET SHOP")));

            string stored = sender.Substring(1);
            Assert.Single(Inbox(1002, true, stored));
            Assert.DoesNotContain(SentTo(1002, stored), m => m.MessageCategory == MessageCategory.OptOut);
            Assert.Single(remote.Received("/Receiver1002.asmx", stored));
        }
    }
}
