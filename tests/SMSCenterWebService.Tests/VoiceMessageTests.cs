/*
 * Tests the voice-message API against an in-process HTTP listener that answers its provider calls;
 * VoiceProviderListener is an xUnit class fixture, started once for VoiceMessageTests and closed
 * through Dispose. Most tests create a project through the XML packet API with NewProject, call
 * one operation through a packet or directly on VoiceMessageAPI, then read the stored rows back.
 * Rows are found by the provider id the API returns, and recipients through the local project id
 * of that row. The collection disables parallelization because one test swaps the process-wide
 * default web proxy.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using GARMENIA.RalrovanLibrary.VoiceMessage;
using SMSCenterWebService.VoiceMessage;
using StubServices.Voice;
using Xunit;

namespace SMSCenterWebService.Tests
{
    /// <summary>
    /// Serves the voice-provider stand-in in process: at Address, and as the proxy through which the missed-call
    /// script's fixed address is reached (the settings of the test configuration are not seen once System.Web starts).
    /// </summary>
    public class VoiceProviderListener : IDisposable
    {
        /// <summary>
        /// VoiceMessageTests uses this as the API's HostAddress.
        /// </summary>
        public const string Address = "http://127.0.0.1:18104/voice/";

        private readonly HttpListener listener = new HttpListener();

        public VoiceProviderListener()
        {
            // The '+' host matches any host name on the port, so requests that arrive through the
            // proxy under another host name still reach this listener.
            listener.Prefixes.Add("http://+:18104/");
            listener.Start();
            // A background thread keeps the listener from holding the test process open.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext blocks; after Dispose closes the listener it throws, and the thread
                // ends here.
                try { context = listener.GetContext(); } catch (Exception) { return; }
                // A copy is made so the action key can be set without touching the request's own
                // collection.
                var query = new NameValueCollection(context.Request.QueryString);
                // A request to that script path is tagged with the caldisanirim action even when
                // its query names no action.
                if (context.Request.Url.AbsolutePath.EndsWith("/caldisanirim.php"))
                    query["action"] = "caldisanirim";
                VoiceProviderRequest request = VoiceProviderRequest.Read(context.Request.ContentType, context.Request.InputStream, query);
                // Encoded as ASCII, so any non-ASCII character in the answer becomes '?'.
                byte[] answer = System.Text.Encoding.ASCII.GetBytes(VoiceProvider.Answer(request));
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                // Close sends the response and frees the connection for the next GetContext.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>Runs alone: the missed-call test points the process's default proxy at the provider stand-in.</summary>
    [CollectionDefinition("Voice provider", DisableParallelization = true)]
    public class VoiceProviderCollection
    {
    }

    [Collection("Voice provider")]
    public class VoiceMessageTests : IClassFixture<VoiceProviderListener>
    {
        private const string DemoAuth = "<auth userName=\"demo\" password=\"demo123\"/>";
        private const string Audio = "UklGRiQAAABXQVZF"; // "RIFF$\0\0\0WAVE"

        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own API object pointed
        /// at the listener.
        /// </summary>
        private readonly VoiceMessageAPI api = new VoiceMessageAPI { HostAddress = VoiceProviderListener.Address };
        /// <summary>
        /// NewProject sends this file name; one test changes it to a name with a parent-directory
        /// part.
        /// </summary>
        private string voiceFile = "intro.wav";

        private XmlDocument Xml(string body, string auth = DemoAuth)
        {
            // The header defaults to the demo credentials; callers pass another auth element to
            // use a session id or a wrong password.
            return api.ExecuteXmlRequest("<packet><header>" + auth + "</header><body>" + body + "</body></packet>", "127.0.0.1");
        }

        private static int Value(XmlDocument answer, string name)
        {
            // Reads a child of voiceMessageResult; a missing element throws before any assert
            // runs.
            return int.Parse(answer.SelectSingleNode("/packet/voiceMessageResult/" + name).InnerText);
        }

        private int NewProject(params string[] msisdns)
        {
            // Every project gets the same schedule, retry settings and audio; only the numbers
            // differ, and they go into msisdnlist in the order given.
            XmlDocument answer = Xml("<newproject><name>Kampanya</name><voicefile><filename>" + voiceFile + "</filename><data>" + Audio + "</data></voicefile>"
                + "<method>1</method><startdate>2026-12-11</startdate><endtdate>2026-12-20</endtdate><forbiddendays>6,7</forbiddendays>"
                + "<starthour>09:00</starthour><endhour>18:00</endhour><retry>2</retry><retryminutes>30</retryminutes><msisdnlist>"
                + string.Concat(msisdns.Select(m => "<msisdn>" + m + "</msisdn>")) + "</msisdnlist></newproject>");
            // The answer XML is the failure message, so a refused project shows why.
            Assert.True(Value(answer, "result") == 0, answer.OuterXml);
            return Value(answer, "projectId");
        }

        private static ClsCaldetixVoiceMessage Row(int projectId)
        {
            var row = new ClsCaldetixVoiceMessage();
            // Looks the row up by the provider's project id that newproject answered.
            Assert.True(row.ReadByRalrovanId(projectId));
            return row;
        }

        private static ClsCaldetixVoiceMessageRecipient[] Recipients(int projectId)
        {
            // Stored recipients carry the local project id, not the provider id, so it is taken
            // from the row first.
            int localId = Row(projectId).ProjectId;
            // The store is locked while it is filtered, so the list is read in one consistent
            // pass.
            lock (VoiceMessageStore.Instance)
                return VoiceMessageStore.Instance.Recipients.Where(r => r.ProjectId == localId).ToArray();
        }

        [Fact]
        public void OpenSessionGivesAnIdThatLaterRequestsCanUse()
        {
            string sessionId = Xml("<opensession/>").SelectSingleNode("/packet/sessionId").InnerText;
            int projectId = NewProject("905551110001");

            XmlDocument answer = Xml("<listproject><projectid>" + projectId + "</projectid></listproject>", "<auth><sessionId>" + sessionId + "</sessionId></auth>");

            Assert.Equal(0, Value(answer, "result"));
            // A wrong password on opensession answers result -2.
            Assert.Equal(-2, Value(Xml("<opensession/>", "<auth userName=\"demo\" password=\"wrong\"/>"), "result"));
        }

        [Fact]
        public void NewProjectStoresTheProviderIdTheNumbersAndTheVoiceFile()
        {
            int projectId = NewProject("905551110002", "905551110003");

            ClsCaldetixVoiceMessage row = Row(projectId);
            Assert.Equal("Kampanya", row.Name);
            Assert.Equal(new TimeSpan(18, 0, 0), row.EndHour);
            Assert.Equal(new[] { "905551110002", "905551110003" }, Recipients(projectId).Select(r => r.MSISDN).ToArray());
            // The stored file holds the decoded base64 data byte for byte.
            Assert.Equal(Convert.FromBase64String(Audio), File.ReadAllBytes(row.ContentPath));
        }

        [Fact]
        public void NewProjectKeepsTheVoiceFileInTheUsersFolder()
        {
            // The parent-directory part is dropped, and only the file name is kept, inside user
            // 1001's folder.
            voiceFile = "../outside.wav";

            ClsCaldetixVoiceMessage row = Row(NewProject("905551110025"));

            Assert.Equal(Path.Combine(api.GetFileCreatePath(1001), "outside.wav"), row.ContentPath);
            Assert.True(File.Exists(row.ContentPath));
        }

        [Fact]
        public void AddMsisdnStoresProductionNumbersOnly()
        {
            int projectId = NewProject("905551110004");

            // The call with istest true also succeeds, but its number is not stored among the
            // project's recipients.
            XmlDocument production = Xml("<addmsisdn><istest>false</istest><projectid>" + projectId + "</projectid><msisdnlist><msisdn>905551110005</msisdn></msisdnlist></addmsisdn>");
            XmlDocument test = Xml("<addmsisdn><istest>true</istest><projectid>" + projectId + "</projectid><msisdnlist><msisdn>905551110006</msisdn></msisdnlist></addmsisdn>");

            Assert.Equal(0, Value(production, "result"));
            Assert.Equal(0, Value(test, "result"));
            Assert.Equal(new[] { "905551110004", "905551110005" }, Recipients(projectId).Select(r => r.MSISDN).ToArray());
        }

        [Fact]
        public void AddToneStoresTheProviderToneIdUnderItsParentWithTheDecodedAudio()
        {
            int projectId = NewProject("905551110007");
            string tone = "<projectid>" + projectId + "</projectid><filemethod>1</filemethod><filedescription>menu</filedescription>"
                + "<voicefile><filename>tone.wav</filename><data>" + Audio + "</data></voicefile>";

            // The first tone names no toneid; the id it returns is passed as toneid so the second
            // tone hangs under it.
            int parentToneId = Value(Xml("<addtone>" + tone + "<tone>1</tone></addtone>"), "toneId");
            XmlDocument answer = Xml("<addtone>" + tone + "<toneid>" + parentToneId + "</toneid><tone>2</tone></addtone>");

            Assert.Equal(0, Value(answer, "result"));
            var parent = new ClsCaldetixVoiceMessageTone();
            var child = new ClsCaldetixVoiceMessageTone();
            Assert.True(parent.ReadByRalrovanId(parentToneId));
            Assert.True(child.ReadByRalrovanId(Value(answer, "toneId")));
            // The child points at the parent's local ToneId, not at the provider tone id used in
            // the request.
            Assert.Equal(parent.ToneId, child.ParentToneId);
            Assert.Equal(Row(projectId).ProjectId, child.ProjectId);
            Assert.Equal(Convert.FromBase64String(Audio), File.ReadAllBytes(child.ContentPath));
        }

        [Fact]
        public void AddToneAndUpdateProjectKeepTheVoiceFileInTheUsersFolder()
        {
            int projectId = NewProject("905551110026");
            string file = "<voicefile><filename>../outside-tone.wav</filename><data>" + Audio + "</data></voicefile>";
            string updated = Path.Combine(api.GetFileCreatePath(1001), "outside-update.wav");
            // Deleting the file first means File.Exists below proves updateproject wrote it.
            File.Delete(updated);

            XmlDocument answer = Xml("<addtone><projectid>" + projectId + "</projectid><filemethod>1</filemethod><filedescription>menu</filedescription>" + file + "<tone>1</tone></addtone>");
            // The Replace turns "outside-tone.wav" into "outside-update.wav"; "voicefile" has no
            // "tone", so the rest of the element is unchanged.
            Xml("<updateproject><projectid>" + projectId + "</projectid>" + file.Replace("tone", "update") + "</updateproject>");

            var tone = new ClsCaldetixVoiceMessageTone();
            Assert.True(tone.ReadByRalrovanId(Value(answer, "toneId")));
            Assert.Equal(Path.Combine(api.GetFileCreatePath(1001), "outside-tone.wav"), tone.ContentPath);
            Assert.True(File.Exists(updated));
        }

        [Fact]
        public void UpdateProjectChangesOnlyTheGivenFields()
        {
            int projectId = NewProject("905551110008");

            // Only name and retry are given, so retry minutes and end date must keep their
            // NewProject values.
            XmlDocument answer = Xml("<updateproject><projectid>" + projectId + "</projectid><name>Yeni ad</name><retry>5</retry></updateproject>");

            Assert.Equal(0, Value(answer, "result"));
            // resultDescription names the fields that were changed.
            Assert.Contains("name, retry", answer.SelectSingleNode("//resultDescription").InnerText);
            ClsCaldetixVoiceMessage row = Row(projectId);
            Assert.Equal("Yeni ad", row.Name);
            Assert.Equal(5, row.RetryCount);
            Assert.Equal(30, row.RetryMinute);
            Assert.Equal(new DateTime(2026, 12, 20), row.EndDate);
        }

        [Fact]
        public void ListProjectReadsTheProvidersStatus()
        {
            int projectId = NewProject("905551110009");
            // The project is committed directly on the API for user 1001 before it is listed.
            api.CommitProject(projectId, 1001);

            XmlDocument answer = Xml("<listproject><projectid>" + projectId + "</projectid></listproject>");

            Assert.Equal(1, Value(answer, "projectStatus"));
            // An unknown project id answers result 3.
            Assert.Equal(3, Value(Xml("<listproject><projectid>999999</projectid></listproject>"), "result"));
        }

        [Fact]
        public void ReportProjectStoresEachNumbersResult()
        {
            int projectId = NewProject("905551110010");
            // The test number is called but not stored, so the report has two entries while the
            // recipient list keeps only the production number.
            api.RunTest(projectId, new[] { "905551110011" }, 1001);

            XmlDocument answer = Xml("<reportproject><projectid>" + projectId + "</projectid></reportproject>");

            XmlNodeList reports = answer.SelectNodes("//reportXml/reports/report");
            Assert.Equal(2, reports.Count);
            Assert.Equal("type=T;state=test call made;attempts=1", reports[1]["details"].InnerText);
            // The stored Response keeps the details element itself, unlike the report text above.
            Assert.Equal("<details>type=P;state=waiting;attempts=0</details>", Recipients(projectId).Single().Response);
        }

        [Fact]
        public void CancelAndCommitStoreTheProvidersNewStatus()
        {
            int committed = NewProject("905551110012");
            int cancelled = NewProject("905551110013");

            Assert.Equal(0, Value(Xml("<commitproject><projectid>" + committed + "</projectid></commitproject>"), "result"));
            Assert.Equal(0, Value(Xml("<cancelproject><projectid>" + cancelled + "</projectid><reason>budget</reason></cancelproject>"), "result"));

            Assert.Equal((int)VoiceMessageAPI.EProjectStatus.OnayBekliyor, Row(committed).ProjectStatus);
            Assert.Equal((int)VoiceMessageAPI.EProjectStatus.Iptl, Row(cancelled).ProjectStatus);
        }

        [Fact]
        public void ListMsisdnGivesTheNumbersFromTheStartNumberOn()
        {
            // The numbers are given out of order; the listing starts at the given number, includes
            // it, and runs upward, so 0014 is left out.
            int projectId = NewProject("905551110016", "905551110014", "905551110015");

            XmlDocument answer = Xml("<listmsisdn><projectid>" + projectId + "</projectid><msisdnstart>905551110015</msisdnstart></listmsisdn>");

            Assert.Equal(new[] { "905551110015", "905551110016" }, answer.SelectNodes("//msisdnList/msisdn").Cast<XmlNode>().Select(n => n.InnerText).ToArray());
        }

        [Fact]
        public void RunTestAddsTheTestNumbersAndCallsThem()
        {
            int projectId = NewProject("905551110017");

            XmlDocument answer = Xml("<runtest><projectid>" + projectId + "</projectid><msisdnlist><msisdn>905551110018</msisdn></msisdnlist></runtest>");

            Assert.Equal(0, Value(answer, "result"));
            Assert.Equal(6, Value(answer, "projectStatus"));
            Assert.Contains("905551110018", answer.SelectSingleNode("//resultDescription").InnerText);
        }

        [Fact]
        public void CaldiSanirimServesOnlyTheNamedUser()
        {
            var service = new SMSCenterWebService.VoiceMessage.VoiceMessage();
            // Sessions are opened directly for two accounts; only the second may use the
            // missed-call service.
            Guid demo = api.ValidateAuthorization("demo", "demo123", true, "127.0.0.1").SessionId;
            Guid named = api.ValidateAuthorization("5550000000", "ivr5010", true, "127.0.0.1").SessionId;

            // The demo account is refused with -4000 before any provider call, so no proxy is
            // needed here.
            VoiceMessageResult refused = service.CaldiSanirim(demo, "905551110019");
            IWebProxy defaultProxy = WebRequest.DefaultWebProxy;
            // DefaultWebProxy is shared by the whole process, so the service's fixed-address
            // request goes to the listener; it is restored in finally so later tests are not
            // routed through it.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:18104/", true);
            VoiceMessageResult called;
            try
            {
                called = service.CaldiSanirim(named, "905551110019");
            }
            finally
            {
                WebRequest.DefaultWebProxy = defaultProxy;
            }

            Assert.Equal(-4000, refused.Result);
            Assert.Equal(0, called.Result);
            Assert.StartsWith("missed call to 905551110019", called.ResultDescription);
        }

        [Fact]
        public void CancelIsRefusedOnceTheProjectIsCancelled()
        {
            int projectId = NewProject("905551110020");
            // The project must be committed before it can be cancelled.
            Assert.Equal(0, api.CommitProject(projectId, 1001).Result);

            VoiceMessageResult first = api.CancelProject(projectId, "stop", 1001);
            VoiceMessageResult second = api.CancelProject(projectId, "stop", 1001);

            Assert.Equal(0, first.Result);
            // A second cancel of the same project answers result 4.
            Assert.Equal(4, second.Result);
        }

        [Fact]
        public void CommitAndRunTestAreRefusedOnceTheProjectIsCommitted()
        {
            int projectId = NewProject("905551110021");
            Assert.Equal(0, api.CommitProject(projectId, 1001).Result);

            VoiceMessageResult commit = api.CommitProject(projectId, 1001);
            VoiceMessageResult runTest = api.RunTest(projectId, new[] { "905551110022" }, 1001);

            Assert.Equal(4, commit.Result);
            Assert.Equal(4, runTest.Result);
            // The refused calls leave the stored status at 1.
            Assert.Equal(1, Row(projectId).ProjectStatus);
        }

        [Fact]
        public void RunTestIsAllowedAgainBeforeCommitAndCommitAfterIt()
        {
            int projectId = NewProject("905551110023");

            // Before commit a test run can be repeated, and commit still succeeds after it.
            Assert.Equal(0, api.RunTest(projectId, new[] { "905551110024" }, 1001).Result);
            Assert.Equal(0, api.RunTest(projectId, new[] { "905551110024" }, 1001).Result);
            Assert.Equal(0, api.CommitProject(projectId, 1001).Result);
        }
    }
}
