using System.Linq;
using SMSCenter.Gateway.Incoming;
using SMSCenter.Gateway.Messages;
using Xunit;
using static SMSCenter.MainSystem;

namespace SMSCenterWebService.Tests
{
    /// <summary>
    /// Shares the "SMSCenter core" collection, so it never runs in parallel with the other tests
    /// that change the same users and messages.
    /// </summary>
    [Collection("SMSCenter core")]
    public class SimpleApiTests
    {
        /// <summary>
        /// The login name carries the user id after a dash. A plain "demo" is refused with code 1,
        /// as shown further down.
        /// </summary>
        private const string Demo = "<UserName>demo-1001</UserName><PassWord>demo123</PassWord>";

        private static string Call(string inner, bool mobildev = false)
        {
            string xml = "<MainmsgBody>" + inner + "</MainmsgBody>";
            // The same XML is given both to the constructor and to ExecuteRequest. The mobildev
            // flag changes only the trailing newline of some answers.
            return new ZenneNia.SimpleWebService.API("127.0.0.1", mobildev, xml).ExecuteRequest(xml);
        }

        [Fact]
        public void SendAnswersAnIdPerRecipientAndPersonalisedMessagesKeepTheirText()
        {
            string answer = Call(Demo + "<Action>0</Action><Originator>DEMOSHOP</Originator><Mesgbody>Selam</Mesgbody><Numbers>905310000001,905310000002</Numbers>");
            // Without mobildev the answer has one line per recipient and no trailing newline, so
            // two recipients give exactly two lines.
            string[] lines = answer.Split('\n');
            Assert.Equal(2, lines.Length);
            // Each recipient gets its own message. The line for the second recipient leads to a
            // message whose only recipient is that number. Substring(3) drops the three-character
            // prefix in front of the id.
            Message sent = Context.Gateway.Messages.GetMessage(int.Parse(lines[1].Substring(3)));
            Assert.Equal("DEMOSHOP", sent.FromName);
            Assert.Equal("905310000002", sent.Recipients.Single().Address);

            string personal = Call(Demo + "<Action>1</Action><Mesgbody>-</Mesgbody><Messages><Message><Mesgbody>Kisisel</Mesgbody><Number>905310000003</Number></Message></Messages>", true);
            Assert.EndsWith("\n", personal);
            // Personalised messages keep each recipient's own text instead of the shared Mesgbody.
            Assert.Equal("Kisisel", Context.Gateway.Messages.GetMessage(int.Parse(personal.Trim().Substring(3))).Recipients[0].Text);
        }

        [Fact]
        public void StatusOfOneIdOfADateRangeAndTheSentMessage()
        {
            string id = Call(Demo + "<Action>0</Action><Mesgbody>durum</Mesgbody><Numbers>905310000011</Numbers>").Substring(3);

            // A status line is "<id> <number> <status code>".
            Assert.Equal(id + " 905310000011 1", Call(Demo + "<Action>3</Action><MsgID>" + id + "</MsgID>"));
            // The date range is wide enough to take in any message this test creates.
            string[] range = Call(Demo + "<Action>5</Action><FDate>2020-01-01</FDate><LDate>2099-12-31</LDate>").Split('\n');
            Assert.Contains(id + " 905310000011 1", range);
            Assert.Contains(id, Call(Demo + "<Action>2</Action><FDate>2020-01-01</FDate><LDate>2099-12-31</LDate>").Split('\n'));

            string sentMessage = Call(Demo + "<Action>6</Action><MsgID>" + id + "</MsgID>");
            Assert.Contains("<Mesgbody>durum</Mesgbody>", sentMessage);
            Assert.Contains("<Address>905310000011</Address><Status>Waiting</Status>", sentMessage);
        }

        [Fact]
        public void AccountInfoAnswersCreditThenOriginators()
        {
            // The credit is written with at most two decimals and an invariant point. For example
            // 12.5 gives "12.5" and 10 gives "10".
            string credit = Context.Users.GetUser(1001).Credit.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);

            // The credit comes first, then one originator per line. Mobildev only adds a trailing
            // newline.
            Assert.Equal(credit + "\nDEMO\nDEMOSHOP", Call(Demo + "<Action>4</Action>"));
            Assert.Equal(credit + "\nDEMO\nDEMOSHOP\n", Call(Demo + "<Action>4</Action>", true));
        }

        [Fact]
        public void IncomingMessageIsReadUntilMarkedAndNoneLeftAnswers7()
        {
            const string agency = "<UserName>agency-1004</UserName><PassWord>agency123</PassWord>";
            // Puts one unread message in agency's inbox so action 10 has something to answer.
            XmlApiTests.SetInbox(1004, new IncomingMessage { SenderAddress = "905344444444", Content = "basit" });

            Assert.Contains("<content>basit</content>", Call(agency + "<Action>10</Action>"));
            Assert.Equal("OK+", Call(agency + "<Action>11</Action>"));
            // After action 11 marks the message, nothing is left to read, and action 10 answers 7.
            Assert.Equal("7", Call(agency + "<Action>10</Action>"));
            Assert.Equal("", Call(agency + "<Action>90</Action>"));
        }

        [Fact]
        public void ErrorsAnswerTheirCodes()
        {
            // Error answers are bare codes. 3 is an unknown action, 1 a failed login, 5 a status
            // request without MsgID, 4 an empty request, 6 an unknown originator and 2 no credit.
            Assert.Equal("3", Call(Demo + "<Action>77</Action>"));
            Assert.Equal("1", Call("<UserName>demo-1001</UserName><PassWord>wrong</PassWord><Action>4</Action>"));
            Assert.Equal("1", Call("<UserName>demo</UserName><PassWord>demo123</PassWord><Action>4</Action>"));
            Assert.Equal("5", Call(Demo + "<Action>3</Action>"));
            Assert.Equal("4", new ZenneNia.SimpleWebService.API("127.0.0.1", false).ExecuteRequest(""));
            Assert.Equal("6", Call(Demo + "<Action>0</Action><Originator>OTHER</Originator><Mesgbody>x</Mesgbody><Numbers>905310000021</Numbers>"));
            // This change to the shared user is not undone. It comes last so that none of the
            // earlier calls in this test see it.
            Context.Users.GetUser(1004).Credit = 0;
            Assert.Equal("2", Call("<UserName>agency-1004</UserName><PassWord>agency123</PassWord><Action>0</Action><Mesgbody>x</Mesgbody><Numbers>905310000022</Numbers>"));
        }
    }
}
