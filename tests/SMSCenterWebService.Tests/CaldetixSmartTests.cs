/*
 * Tests the SMS center's smart API end to end against local SOAP stub services, both through the
 * XML packet entry point and through the service object's methods. The fixture puts the client
 * configuration back and points the subscriber data at the stub XML file. It then starts an
 * HttpListener whose accept thread hands each request to a stub chosen by the last URL segment.
 * IClassFixture makes xUnit create the fixture once for the whole test class and dispose it after
 * the last test, so every test talks to the same listener. The tests cover successful lookups, an
 * operator that refuses authentication, an unknown session and errors coming back from the remote
 * side.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using SMSCenterWebService.CaldetixSmart;
using StubServices.Caldetix;
using Xunit;

namespace SMSCenterWebService.Tests
{
    /// <summary>Serves the Caldetix operator stand-ins (stubs/web/src/Caldetix) at the addresses of the test settings.</summary>
    public sealed class CaldetixOperatorFixture : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public CaldetixOperatorFixture()
        {
            // Runs before any other setup, so later reads of appSettings and the WCF client
            // endpoints come from this assembly's config file.
            ClientConfiguration.Restore();

            DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binary folder until the stub data file is found. If no
            // ancestor holds it, Parent becomes null at the root and the next check throws.
            while (!File.Exists(Path.Combine(folder.FullName, "stubs", "web", "App_Data", "caldetix-subscribers.xml")))
            {
                folder = folder.Parent;
            }
            // A static setting, so every stub service created in Answer reads subscribers from
            // this one file.
            CaldetixSubscribers.DataFile = Path.Combine(folder.FullName, "stubs", "web", "App_Data", "caldetix-subscribers.xml");
            listener.Prefixes.Add("http://127.0.0.1:18105/stubs/Caldetix/");
            listener.Start();
            // A background thread does not keep the test process alive once the tests end.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            // GetContext blocks until a request arrives. When Dispose closes the listener, the
            // blocked call throws, the catch returns and the thread ends.
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // context is declared inside the loop, so each queued lambda captures its own
                // request. Handling requests on the thread pool keeps slow answers from holding up
                // the accept loop.
                ThreadPool.QueueUserWorkItem(state => Answer(context));
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            CaldetixSoapService service;
            // Segments.Last() is the final path part: a URL ending in "/Segment.ashx" gives
            // "Segment.ashx". Any name not listed, including an unexpected one, falls to the UDM
            // service.
            switch (context.Request.Url.Segments.Last())
            {
                case "Authentication.ashx": service = new CaldetixAuthenticationService(); break;
                case "Segment.ashx": service = new CaldetixSegmentService(); break;
                case "TcknSearch.ashx": service = new CaldetixTcknSearchService(); break;
                case "SimCardChangeDate.ashx": service = new CaldetixSimCardChangeDateService(); break;
                case "ConfirmTckn.ashx": service = new CaldetixConfirmTcknService(); break;
                default: service = new CaldetixUdmService(); break;
            }
            // The answer is buffered first because status, content type and length must all be set
            // before any byte is written to the output stream.
            using (MemoryStream body = new MemoryStream())
            {
                context.Response.StatusCode = service.Process(context.Request.InputStream, body);
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                body.WriteTo(context.Response.OutputStream);
            }
            // Close sends the response and releases the connection. Skipping it would leave the
            // client waiting.
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class CaldetixSmartTests : IClassFixture<CaldetixOperatorFixture>
    {
        /// <summary>
        /// An ID number that the stub data links to two numbers. Several tests expect exactly those
        /// two.
        /// </summary>
        private const long Tckno = 10000000146;

        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own service
        /// object.
        /// </summary>
        private readonly CaldetixSmart.CaldetixSmart service = new CaldetixSmart.CaldetixSmart();

        /// <summary>A session of the SMS center, as the WCF openSession opens it.</summary>
        private static Guid Session(string user)
        {
            // Password is the user name plus "123": "smart" logs in with "smart123".
            return CaldetixSmart.CaldetixSmart.Api.ValidateAuthorization(user, user + "123", true, "127.0.0.1").SessionId;
        }

        private static XmlDocument XmlRequest(string auth, string body)
        {
            // Wraps the header and body fragments into one packet. For example, an auth element
            // goes into header and openSession into body.
            return new CaldetixSmartAPI().ExecuteXmlRequest("<packet><header>" + auth + "</header><body>" + body + "</body></packet>", "127.0.0.1");
        }

        private static string Text(XmlDocument document, string xpath)
        {
            // If the XPath matches nothing, SelectSingleNode returns null and InnerText throws,
            // which fails the test.
            return document.SelectSingleNode(xpath).InnerText;
        }

        [Fact]
        public void XmlPageOpensASessionThenListsTheMsisdnsOfAnIdNumber()
        {
            XmlDocument opened = XmlRequest("<auth userName=\"smart\" password=\"smart123\"/>", "<openSession/>");
            // The second packet authenticates with the session id from the first answer instead of
            // repeating credentials.
            XmlDocument answer = XmlRequest("<auth><sessionId>" + Text(opened, "/packet/sessionId") + "</sessionId></auth>", "<getMsisdnListForTCKN><tckno>" + Tckno + "</tckno></getMsisdnListForTCKN>");

            Assert.Equal("ok", Text(answer, "/packet/@type"));
            Assert.Equal("000", Text(answer, "/packet/getMsisdnListForTCKN/errorCode"));
            // Sequence equality also checks order, so the numbers must come back in this order.
            Assert.Equal(new[] { "905321112233", "905321112244" }, answer.SelectNodes("/packet/getMsisdnListForTCKN/msisdnList/msisdn").Cast<XmlNode>().Select(n => n.InnerText));
        }

        [Fact]
        public void WcfListsTheMsisdnsOfAnIdNumber()
        {
            TCKNResult result = service.getMsisdnListForTCKN(Session("smart"), Tckno);

            Assert.Equal(0, result.errorCode);
            // resultCode holds boxed values, so the expected items must be longs; boxed ints would
            // not compare equal.
            Assert.Equal(new object[] { 905321112233L, 905321112244L }, result.resultCode);
        }

        [Fact]
        public void WcfAnswersTheSegmentOfANumber()
        {
            MsisdnSegmentResult result = service.getMsisdnSegment(Session("smart"), "905321112233");

            Assert.Equal(0, result.errorCode);
            Assert.Equal("CORPORATE", result.resultCode);
        }

        [Fact]
        public void WcfAnswersTheSimCardChangeSinceTheTrustedDate()
        {
            // Assert.Single fails unless exactly one result comes back, and returns that result.
            SimCardChangeResult result = Assert.Single(service.getSimCardChangeInfo(Session("smart"), "905321112233", new DateTime(2026, 11, 1)));

            Assert.Equal("1", result.retCode);
            Assert.Equal("SIM card changed after 01.11.2026 00:00:00", result.retDesc);
            Assert.Equal("28.11.2026 16:42:10", result.lastimsichangedate);
            Assert.Equal(new object[] { "905321112233", "7781001", "POSTPAID", 1 }, new object[] { result.msisdn, result.coid, result.acttype, result.oprid });
        }

        [Fact]
        public void WcfAnswersTheDeviceChangeSinceTheTrustedDate()
        {
            DeviceChangeResult result = service.getDeviceChangeInfo(Session("smart"), "905321112233", new DateTime(2026, 11, 1));

            DeviceChange change = Assert.Single(result.deviceChange);
            Assert.Equal(905321112233L, change.msisdn);
            Assert.Equal(1, change.status);
            Assert.Equal(0, result.operationalResult.resultCode);
        }

        [Fact]
        public void WcfConfirmsThatANumberBelongsToAnIdNumber()
        {
            ConfirmMsisdnTcknResult result = service.confirmMsisdnTckn(Session("smart"), "905321112233", Tckno);

            Assert.Equal(0, result.errorCode);
            Assert.Equal(1, result.resultCode);
        }

        [Theory]
        [InlineData(true, new[] { "Apple", "Samsung" })]
        [InlineData(false, new[] { "Apple" })]
        public void WcfAnswersTheDevicesOfSeveralNumbersWithOrWithoutHistory(bool history, string[] brands)
        {
            // With history on, the first number lists two brands; with it off, only the first
            // entry, Apple, remains. Both cases check the same first entry and its date.
            DeviceQueryResult result = service.getUDMByMSISDN(Session("smart"), new[] { 905321112233L, 905429998877L }, history);

            Assert.Equal(0, result.operationalResult.resultCode);
            Assert.Equal(new[] { 905321112233L, 905429998877L }, result.resultInfo.Select(r => r.msisdnField));
            Assert.Equal(brands, result.resultInfo[0].deviceInfoField.Select(d => d.deviceBrand));
            Assert.Equal(new DateTime(2026, 11, 28, 16, 50, 0), result.resultInfo[0].deviceInfoField[0].date);
            Assert.Equal(new[] { "VOLTE", "ESIM" }, result.resultInfo[0].deviceAttributeField.Select(a => a.deviceAttribute));
            Assert.Equal("Nokia", Assert.Single(result.resultInfo[1].deviceInfoField).deviceBrand);
        }

        [Fact]
        public void RefusedOperatorAuthenticationGivesTheErrorResults()
        {
            // "smartold" gets a session from the SMS center, but the operator refuses it. The
            // segment result shows -1 with no result, the SIM change result shows "-1" and the XML
            // answer is error 1003.
            Guid sessionId = Session("smartold");

            MsisdnSegmentResult segment = service.getMsisdnSegment(sessionId, "905321112233");
            Assert.Equal(-1, segment.errorCode);
            Assert.Equal("Ralrovan service threw an exception", segment.errorDescription);
            Assert.Null(segment.resultCode);
            // The date is not checked here, since the call fails at operator authentication.
            Assert.Equal("-1", Assert.Single(service.getSimCardChangeInfo(sessionId, "905321112233", DateTime.Today)).retCode);

            XmlDocument answer = XmlRequest("<auth userName=\"smartold\" password=\"smartold123\"/>", "<getMsisdnListForTCKN><tckno>" + Tckno + "</tckno></getMsisdnListForTCKN>");
            Assert.Equal("error", Text(answer, "/packet/@type"));
            Assert.Equal("1003", Text(answer, "/packet/error/code"));
        }

        [Fact]
        public void UnknownSmsCenterSessionIsRefusedBeforeTheOperatorIsCalled()
        {
            // A fresh random Guid was never issued, so the SMS center rejects it and leaves
            // resultInfo null.
            DeviceQueryResult result = service.getUDMByMSISDN(Guid.NewGuid(), new[] { 905321112233L }, false);

            Assert.Equal(-1, result.errorCode);
            Assert.Equal("session id is not valid or expired.", result.errorDescription);
            Assert.Null(result.resultInfo);
        }

        [Fact]
        public void RemoteErrorsReachTheCaller()
        {
            // Credentials go straight into the packet header, with no session opened first.
            XmlDocument answer = XmlRequest("<auth userName=\"smart\" password=\"smart123\"/>", "<getMsisdnListForTCKN><tckno>99999999999</tckno></getMsisdnListForTCKN>");
            Assert.Equal("002", Text(answer, "/packet/getMsisdnListForTCKN/errorCode"));
            Assert.Equal("no msisdn registered to tckno 99999999999", Text(answer, "/packet/getMsisdnListForTCKN/errorDescription"));
            Assert.Empty(answer.SelectNodes("/packet/getMsisdnListForTCKN/msisdnList/msisdn"));

            MsisdnSegmentResult segment = service.getMsisdnSegment(Session("smart"), "905000000000");
            // A remote "not found" comes back as error code 1, not the -1 that marks a thrown
            // exception.
            Assert.Equal(1, segment.errorCode);
            Assert.Equal("no subscriber with msisdn 905000000000", segment.errorDescription);
        }
    }
}
