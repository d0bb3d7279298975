/*
 * Sends MMS through the XML API packet interface (sendMms and processMessage) with base64 image or
 * video parts. The tests then inspect the stored text, which is either a SMIL slideshow or a
 * multipart body, and the file named by the MmsFilePath header. Video lengths are measured with
 * the ffmpeg executable set in FfmpegPath. The MM7 delivery-report services are checked through
 * the text they append to the system log file, read from the offset where each call began. The
 * tests run in the shared core collection, and each instance restores the client configuration
 * first.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using GARMENIA.MMS;
using SMSCenter.Gateway.Messages;
using SMSCenterWebService.IncomingServices.Ralrovan;
using Xunit;
using static SMSCenter.MainSystem;

namespace SMSCenterWebService.Tests
{
    /// <summary>MMS through the XML API (sendmms, processmessage type mms) and the MM7 delivery-report services.</summary>
    [Collection("SMSCenter core")]
    public class MmsTests
    {
        public MmsTests()
        {
            ClientConfiguration.Restore();
        }

        private static XmlDocument Call(string body)
        {
            // Wraps the body in a packet with the demo credentials and a fixed client IP, and
            // returns the API's reply document.
            return new ZenneNia.XmlWebService.API().ExecuteRequest("<packet><header><auth userName=\"demo\" password=\"demo123\"/></header><body>" + body + "</body></packet>", "127.0.0.1");
        }

        private static byte[] Image(int width, int height, Color color, ImageFormat format)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                // The Graphics object is disposed before Save so the fill has been applied to the
                // bitmap that gets encoded.
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }

        private static string Part(string fileName, string mimeType, byte[] data, int seconds = 1)
        {
            // Each part carries its display time in seconds and its bytes as base64 text inside
            // the element.
            return string.Format("<mimepart filename=\"{0}\" mimetype=\"{1}\" duration=\"{2}\">{3}</mimepart>", fileName, mimeType, seconds, Convert.ToBase64String(data));
        }

        private static string ThreeImages()
        {
            // Three one-second images in JPEG, PNG and GIF, so a joined video lasts 3 × 1 = 3
            // seconds.
            return Part("red.jpg", "image/jpeg", Image(64, 48, Color.Red, ImageFormat.Jpeg))
                + Part("blue.png", "image/png", Image(64, 48, Color.Blue, ImageFormat.Png))
                + Part("green.gif", "image/gif", Image(32, 32, Color.Green, ImageFormat.Gif));
        }

        private static Message SendMms(string content, bool sendAsVideo)
        {
            XmlDocument answer = Call("<sendMms><from>DEMO</from><to>905300000101</to><subject>Kampanya</subject><content SendAsVideo=\""
                + (sendAsVideo ? "true" : "false") + "\">" + content + "</content></sendMms>");
            Assert.Equal("ok", answer.DocumentElement.GetAttribute("type"));
            // The msgId in the reply is the stored message id, used to load the saved Message.
            return Context.Gateway.Messages.GetMessage(int.Parse(answer.SelectSingleNode("/packet/msgIdList/msgId").InnerText));
        }

        /// <summary>The file the header MmsFilePath ("../../temp/...", relative to the user panel) names.</summary>
        private static string UserPanelFile(Message message)
        {
            // The header path is relative to a folder two levels inside the user panel, so the
            // "../../" prefix is removed and the rest is resolved under SMSCenter3/UserPanel on
            // the system path's drive.
            string relative = message.Header["MmsFilePath"];
            Assert.StartsWith("../../temp/1001/MMSFiles/", relative);
            string file = Path.Combine(Path.GetPathRoot(Context.Paths.System), "SMSCenter3", "UserPanel", relative.Substring("../../".Length));
            Assert.True(File.Exists(file), file);
            return file;
        }

        private static string Ffmpeg(string arguments)
        {
            // ffmpeg writes its diagnostics to standard error, so that stream is redirected and
            // parsed.
            var info = new ProcessStartInfo(ConfigurationManager.AppSettings["FfmpegPath"], arguments) { UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                // The output is read to the end before WaitForExit, so the child never blocks on a
                // full pipe while the test waits for it.
                string output = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        private static double VideoSeconds(string file)
        {
            // The regex captures hours, minutes and seconds from a line such as "Duration:
            // 00:00:03.00", which gives 0 × 3600 + 0 × 60 + 3.00 = 3.
            Match duration = Regex.Match(Ffmpeg("-i \"" + file + "\""), @"Duration: (\d+):(\d+):(\d+\.\d+)");
            Assert.True(duration.Success);
            // The invariant culture makes "03.00" parse with a dot as the decimal separator in any
            // locale.
            return TimeSpan.FromHours(int.Parse(duration.Groups[1].Value)).TotalSeconds + int.Parse(duration.Groups[2].Value) * 60 + double.Parse(duration.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The parts of a multipart/related text: headers and body per part.</summary>
        private static List<KeyValuePair<string, string>> MimeParts(string multipart)
        {
            // The boundary is read from the Content-Type parameter; splitting on "--" plus the
            // boundary leaves the preamble first, which is skipped, and the closing marker as a
            // piece starting with "--", which is dropped.
            string boundary = Regex.Match(multipart, "boundary=\"([^\"]+)\"").Groups[1].Value;
            // Each part splits at its first blank line into headers and body; a part without a
            // blank line would leave p[1] out of range.
            return multipart.Split(new[] { "--" + boundary }, StringSplitOptions.None).Skip(1).Where(p => !p.StartsWith("--"))
                .Select(p => p.Trim('\r', '\n').Split(new[] { "\r\n\r\n" }, 2, StringSplitOptions.None))
                .Select(p => new KeyValuePair<string, string>(p[0], p[1])).ToList();
        }

        [Fact]
        public void SendMmsAsVideoJoinsTheImagesIntoOneVideoNamedInTheSmilAndCopiedForTheUserPanel()
        {
            Message message = SendMms(ThreeImages(), true);

            Assert.Equal("mms", message.Type);
            Assert.Equal("Kampanya", message.Header["Subject"]);
            string file = UserPanelFile(message);
            Assert.EndsWith(".3gp", file);
            // Precision 0 rounds to whole seconds, so the video must last 3 s, one per image.
            Assert.Equal(3, VideoSeconds(file), 0);
            // The video is shown as a single 3000 ms slide whose source is the user-panel file's
            // name.
            Assert.Contains("<par dur=\"3000ms\"><video src=\"" + Path.GetFileName(file) + "\" region=\"Image\"/></par>", message.Text);

            XmlDocument status = Call("<getstatus useGrouping=\"1\"><msgIdList><msgId>" + message.MessageId + "</msgId></msgIdList></getstatus>");
            Assert.Equal("905300000101", status.SelectSingleNode("/packet/msgStatusList/status/address").InnerText);
        }

        [Fact]
        public void SendMmsAsSlidesMakesAMultipartOfTheSmilAndTheConvertedImages()
        {
            Message message = SendMms(ThreeImages(), false);

            List<KeyValuePair<string, string>> parts = MimeParts(message.Text);
            // One SMIL part plus the three images, in the order they were sent, so parts[2] is the
            // PNG.
            Assert.Equal(4, parts.Count);
            Assert.Contains("Content-Type: application/smil; name=main.smil", parts[0].Key);
            Assert.Contains("<par dur=\"1000ms\"><img src=\"red.jpg\" region=\"Image\"/></par>", parts[0].Value);
            Assert.Contains("<img src=\"green.gif\"", parts[0].Value);
            using (var image = new Bitmap(new MemoryStream(Convert.FromBase64String(parts[2].Value))))
            {
                Assert.Contains("Content-Type: image/png; name=blue.png", parts[2].Key);
                Assert.Equal(new Size(64, 48), image.Size);
                // PNG is lossless, so a pixel must keep the exact blue it was painted.
                Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(10, 10).ToArgb());
            }
            Assert.Equal("green.gif", Path.GetFileName(UserPanelFile(message)));
        }

        [Fact]
        public void SendMmsWithA3gpVideoMakesOneVideoSlideLastingTheVideo()
        {
            string video = Path.Combine(Path.GetTempPath(), "mms-test-clip.3gp");
            // ffmpeg builds a 2-second 176×144 H.263 test pattern in 3gp format to serve as the
            // input clip.
            Ffmpeg("-y -f lavfi -i testsrc=size=176x144:rate=10:duration=2 -vcodec h263 -f 3gp \"" + video + "\"");

            // Duration 0 leaves the slide length to the measured video, which must come out at
            // roughly 2000 ms.
            Message message = SendMms(Part("clip.3gp", "video/3gp", File.ReadAllBytes(video), 0), true);

            Match slide = Regex.Match(message.Text, "<par dur=\"(\\d+)ms\"><video src=\"clip.3gp\" region=\"Image\"/></par>");
            Assert.True(slide.Success, message.Text);
            Assert.InRange(int.Parse(slide.Groups[1].Value), 1900, 2300);
            Assert.Single(Regex.Matches(message.Text, "<par "));
            // The clip is stored byte for byte as sent, with no re-encoding.
            Assert.Equal(File.ReadAllBytes(video), File.ReadAllBytes(UserPanelFile(message)));
        }

        [Fact]
        public async Task SendMmsMeasuresA3gpVideoWhoseDetailsFillTheToolsOutput()
        {
            string video = Path.Combine(Path.GetTempPath(), "mms-test-long-comment.3gp");
            // A 3000-line metadata comment makes ffmpeg's report on this file very large.
            string comment = string.Join("\n", Enumerable.Range(1, 3000).Select(i => "line " + i));
            Ffmpeg("-y -f lavfi -i testsrc=size=176x144:rate=10:duration=2 -vcodec h263 -metadata comment=\"" + comment + "\" -f mov \"" + video + "\"");

            // The send runs on its own task so the 60-second limit below can end the test if
            // measuring the video does not finish.
            var send = Task.Run(() => SendMms(Part("long.3gp", "video/3gp", File.ReadAllBytes(video), 0), true));

            // WhenAny returns whichever task finishes first, so the send must beat the delay.
            Assert.Same(send, await Task.WhenAny(send, Task.Delay(TimeSpan.FromSeconds(60))));
            Assert.InRange(int.Parse(Regex.Match((await send).Text, "<par dur=\"(\\d+)ms\">").Groups[1].Value), 1900, 2300);
        }

        [Fact]
        public void ProcessMessageOfTypeMmsStoresTheMmsTextPartsAsTheJobContent()
        {
            XmlDocument answer = Call("<processMessage><message><type>mms</type><senderid>DEMO</senderid><content SendAsVideo=\"true\">" + ThreeImages()
                + "</content><recipientFromNumber>905300000102;905300000103</recipientFromNumber></message></processMessage>");

            string jobId = answer.SelectSingleNode("/packet/processMessage/message").InnerText;
            // The job id comes back with a leading "J", which is removed before parsing the
            // number.
            string content = Context.DbJobCommander.DBJobProvider.GetJobDetail(int.Parse(jobId.TrimStart('J'))).Text;
            var parts = (MmsTextParts)new XmlSerializer(typeof(MmsTextParts)).Deserialize(new StringReader(content));
            Assert.True(File.Exists(parts.MmsFilePathText));
            Assert.Contains("<video src=\"" + Path.GetFileName(parts.MmsFilePathText) + "\"", parts.MmsSmilText);
            // The Avea form of the content lists one slide lasting 3000 ms whose video is the
            // stored file's path.
            Assert.Equal("slide=1;dur=3000;video=" + parts.MmsFilePathText, parts.MmsAveaText.TrimEnd());
        }

        [Fact]
        public void SendMmsWithoutPartsSendsTheContentTextAndNoFile()
        {
            // The content is escaped markup with spaces around it; the stored text must be the
            // unescaped, trimmed SMIL.
            Message message = SendMms(" <smil><body/></smil> ".Replace("<", "&lt;").Replace(">", "&gt;"), true);

            Assert.Equal("<smil><body/></smil>", message.Text);
            Assert.False(message.Header.ContainsKey("MmsFilePath"));
        }

        private static string LogAfter(Action action)
        {
            string log = SMSCenter.SystemContext.ResolvePath(ConfigurationManager.AppSettings["SMSCenterLogFile"] ?? "App_Data/smscenter.log");
            // The log's length before the action is noted, so only text written by this action is
            // returned; a missing log counts as length 0.
            long start = File.Exists(log) ? new FileInfo(log).Length : 0;
            action();
            // FileShare.ReadWrite lets the file be opened while the logger still holds it for
            // writing.
            using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(start, SeekOrigin.Begin);
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }

        private static deliveryReportReqType Report(string messageId, mmDeliveryStatusType status)
        {
            // Every report uses the same recipient number, short-code sender and status text, so
            // the log line can be matched exactly.
            return new deliveryReportReqType
            {
                MessageID = messageId,
                MMStatus = status,
                Date = new DateTime(2026, 12, 10, 12, 0, 0, DateTimeKind.Utc),
                Recipient = new addressType { Item = new addressTypeNumber { Value = "905300000104" } },
                Sender = new addressType { Item = new addressTypeShortCode { Value = "2313" } },
                StatusText = "Retrieved by handset"
            };
        }

        [Fact]
        public void DeliveryReportsAreLoggedWithTheirAddressesAndTheDatabaseStepTakesItsLoggedErrorPath()
        {
            genericResponseType response = null;
            string log = LogAfter(() => response = new MMSDeliveryReport().DeliveryReport(Report("mmsid-1234567890-ab", mmDeliveryStatusType.Retrieved)));
            Assert.Contains("RALROVAN_MMS_REPORT : messageId:mmsid-1234567890-ab, mmstatus:Retrieved, recipient:905300000104, sender:2313, status:Retrieved by handset", log);
            // The database step is expected to fail and log an exception, so no "updated" line
            // follows and the response has no Status.
            Assert.Contains("RALROVAN_MMS_REPORT Exception occured", log);
            Assert.DoesNotContain("RecipientReportUodated", log);
            Assert.Null(response.Status);

            log = LogAfter(() => new OldMmsDeliveryReport().DeliveryReport(Report("old-1", mmDeliveryStatusType.Expired)));
            Assert.Contains("messageId:old-1, mmstatus:Expired", log);
            Assert.Contains("RALROVAN_MMS_REPORT Exception occured", log);
        }

        [Fact]
        public void DeliveryReportWithAMessageIdTooShortForTheRemoteIdFailsBeforeTheDatabase()
        {
            // A five-character MessageID is too short for the remote id to be taken from it, so an
            // ArgumentOutOfRangeException is logged before any database work.
            string log = LogAfter(() => new MMSDeliveryReport().DeliveryReport(Report("short", mmDeliveryStatusType.Rejected)));

            Assert.Contains("RALROVAN_MMS_REPORT Exception occured System.ArgumentOutOfRangeException", log);
        }
    }
}
