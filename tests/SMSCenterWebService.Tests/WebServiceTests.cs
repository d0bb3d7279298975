/*
 * Exercises the SOAP web service end to end through a real WCF endpoint hosted inside the test
 * process, so every call passes through message serialization and fault translation.
 * ServiceTestHost opens the service on a loopback port and exposes a client channel. Each test
 * wraps it in a using block so the host is closed afterwards. Results are checked both from client
 * replies and by reading stored messages through Context.Gateway, which is process-wide state
 * shared with the XML API tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.ServiceModel;
using IncomingMessage = SMSCenter.Gateway.Incoming.IncomingMessage;
using Xunit;
using ZenneNia.API;
using ZenneNia.WebService;
using static SMSCenter.MainSystem;

namespace SMSCenterWebService.Tests
{
    /// <summary>A WCF service of the project hosted in process (basicHttpBinding on a free local port) with a client channel.</summary>
    internal sealed class ServiceTestHost<TContract> : IDisposable
    {
        private readonly ServiceHost host;
        private readonly ChannelFactory<TContract> factory;

        public ServiceTestHost(Type serviceType)
        {
            // Binding a listener to port 0 makes the operating system pick a free port. The
            // listener is stopped at once so the ServiceHost can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = new Uri("http://127.0.0.1:" + port + "/service");
            // The default BasicHttpBinding limit of 65536 bytes is raised to 16 MiB. The same
            // binding object is reused for the client so both sides accept the same sizes.
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 16 * 1024 * 1024 };
            host = new ServiceHost(serviceType, address);
            // An empty relative address puts the endpoint at the base address, which is exactly
            // where the channel factory below points.
            host.AddServiceEndpoint(typeof(TContract), binding, "");
            host.Open();
            factory = new ChannelFactory<TContract>(binding, new EndpointAddress(address));
            Client = factory.CreateChannel();
        }

        public TContract Client { get; private set; }

        public void Dispose()
        {
            // Abort tears the client side down without a graceful close handshake. Closing the
            // host afterwards stops listening and frees the port.
            factory.Abort();
            host.Close();
        }
    }

    /// <summary>
    /// Tests in the same xUnit collection run one after another. This matters because they read and
    /// change the static Context shared with XmlApiTests.
    /// </summary>
    [Collection("SMSCenter core")]
    public class WebServiceTests
    {
        /// <summary>
        /// Builds an sms from sender "DEMO" with one Recipient per address. Passing no addresses
        /// leaves the recipient list empty, which the large-message body call relies on.
        /// </summary>
        private static Message NewMessage(string content, params string[] addresses)
        {
            var message = new Message("sms") { SenderId = "DEMO", Content = content };
            message.Recipients.AddRange(addresses.Select(a => new Recipient { Address = a }));
            return message;
        }

        private static byte[] Compress(Action<Stream> write)
        {
            using (var buffer = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray so its final block and footer are
                // written into the buffer; reading inside this using would return truncated data.
                using (var zip = new GZipStream(buffer, CompressionMode.Compress))
                    write(zip);
                return buffer.ToArray();
            }
        }

        [Fact]
        public void SessionAccountAndServerInfo()
        {
            using (var service = new ServiceTestHost<IWebService>(typeof(WebService)))
            {
                Guid sessionId = service.Client.OpenSession("demo", "demo123");

                Assert.Equal("DEMO,DEMOSHOP", service.Client.GetAccountInfo(sessionId)["originators"]);
                Assert.Equal("/services/soap", service.Client.GetServerInfo(sessionId)["apiName"]);
                // A session Guid the service never issued comes back to the client as a
                // FaultException rather than an empty result.
                Assert.Throws<FaultException>(() => service.Client.GetAccountInfo(Guid.NewGuid()));
            }
        }

        [Fact]
        public void SendMessagesPlainLargeAndCompressedThenReadTheirStatuses()
        {
            using (var service = new ServiceTestHost<IWebService>(typeof(WebService)))
            {
                Guid sessionId = service.Client.OpenSession("demo", "demo123");

                // One message with two recipients yields a single result carrying one message id
                // per recipient.
                SendMessageResult plain = service.Client.SendMessages(sessionId, new[] { NewMessage("wcf", "905320000001", "905320000002") }).Single();
                Assert.True(plain.IsSuccessful);
                Assert.Equal(2, plain.MessageIds.Count);

                // The large message is built in steps: the body first, which returns an id, then
                // recipient chunks, then ConcatLargeMessageAndSave. The chunks are sent with their
                // last argument 2 and then 1. The check at 99 shows the saved recipients follow
                // that argument, not arrival order.
                int largeId = service.Client.SendLargeMessageBody(sessionId, NewMessage("buyuk"));
                service.Client.SendLargeMessageRecipients(sessionId, NewMessage(null, "905320000003"), largeId, 2, 2, 2);
                Assert.Equal(new List<string> { "905320000004" }, service.Client.SendLargeMessageRecipients(sessionId, NewMessage(null, "905320000004"), largeId, 2, 2, 1));
                service.Client.ConcatLargeMessageAndSave(sessionId, largeId);
                // Index 0 of the returned array holds the status, and index 3 holds the id of the
                // saved message, which is looked up directly below.
                int[] largeStatus = service.Client.ReadLargeMessageCompleteStatus(sessionId, largeId);
                Assert.Equal((int)ELargeMessageStatus.Completed, largeStatus[0]);
                Assert.Equal(new[] { "905320000004", "905320000003" }, Context.Gateway.Messages.GetMessage(largeStatus[3]).Recipients.Select(r => r.Address).ToArray());

                // The list is written with DataContractSerializer and then gzipped, which is the
                // form SendMessagesCompressed decompresses and deserializes.
                byte[] compressed = Compress(zip => new DataContractSerializer(typeof(List<Message>)).WriteObject(zip, new List<Message> { NewMessage("zip", "905320000005") }));
                SendMessageResult zipped = service.Client.SendMessagesCompressed(sessionId, compressed).Single();
                Assert.Equal("zip", Context.Gateway.Messages.GetMessage(zipped.MessageIds[0]).Text);

                MessageStatus byRecipient = service.Client.GetMessageStatuses(sessionId, plain.Recipients.Take(1)).Single();
                Assert.Equal(RecipientStatus.Waiting, byRecipient.Status);
                Assert.Equal("905320000001", byRecipient.RecipientAddress);
                Assert.Equal("905320000005", service.Client.GetMessageStatusesById(sessionId, zipped.MessageIds).Single().RecipientAddress);
                // An id with no matching message is answered with a NotFound status instead of a
                // fault.
                Assert.Equal(RecipientStatus.NotFound, service.Client.GetMessageStatusesById(sessionId, new[] { 1 }).Single().Status);
                Assert.Contains(service.Client.GetMessageStatusesFromDate(sessionId, DateTime.UtcNow.AddMinutes(-5)), s => s.MessageId == zipped.MessageIds[0]);
            }
        }

        [Fact]
        public void CompressedMessagesExpandingPastWhatTheServiceTakesAreRefused()
        {
            using (var service = new ServiceTestHost<IWebService>(typeof(WebService)))
            {
                Guid sessionId = service.Client.OpenSession("demo", "demo123");
                // The payload is 65 chunks of 1 MiB of spaces inside a valid ArrayOfMessage root.
                // It compresses to a tiny array that fits the transport limit, but it expands far
                // beyond what the service will read, so the refusal has to come from the
                // decompression side.
                byte[] compressed = Compress(zip =>
                {
                    using (var writer = new StreamWriter(zip))
                    {
                        writer.Write("<ArrayOfMessage xmlns=\"http://schemas.datacontract.org/2004/07/ZenneNia.API\">");
                        for (int i = 0; i < 65; i++)
                            writer.Write(new string(' ', 1024 * 1024));
                        writer.Write("</ArrayOfMessage>");
                    }
                });

                Assert.Throws<FaultException>(() => service.Client.SendMessagesCompressed(sessionId, compressed));
            }
        }

        [Fact]
        public void LargeMessageIsFilledSentAndReadOnlyByItsOwner()
        {
            using (var service = new ServiceTestHost<IWebService>(typeof(WebService)))
            {
                Guid owner = service.Client.OpenSession("demo", "demo123");
                Guid other = service.Client.OpenSession("agency", "agency123");
                int largeId = service.Client.SendLargeMessageBody(owner, NewMessage("sahibi"));

                // Every operation on another user's large message faults, even though the id is
                // valid.
                Assert.Throws<FaultException>(() => service.Client.SendLargeMessageRecipients(other, NewMessage(null, "905320000006"), largeId, 1, 1, 1));
                Assert.Throws<FaultException>(() => service.Client.ConcatLargeMessageAndSave(other, largeId));
                Assert.Throws<FaultException>(() => service.Client.ReadLargeMessageCompleteStatus(other, largeId));
                // Before any recipients arrive or the message is concatenated, the status reads
                // Created and the three other entries are 0.
                Assert.Equal(new[] { (int)ELargeMessageStatus.Created, 0, 0, 0 }, service.Client.ReadLargeMessageCompleteStatus(owner, largeId));
            }
        }

        [Fact]
        public void InboxAndOptOutInboxAreReadAndMarkedByCountAndDate()
        {
            var day = new DateTime(2026, 10, 1);
            // User 1004 is the account the agency credentials log into at 160. The third message
            // is marked as opt-out, so it must appear only in the opt-out inbox.
            XmlApiTests.SetInbox(1004, new IncomingMessage { Content = "wcf bir", ReciveDate = day }, new IncomingMessage { Content = "wcf iki", ReciveDate = day.AddDays(2) },
                new IncomingMessage { Content = "wcf ret", ReciveDate = day, IsOptOut = true });

            using (var service = new ServiceTestHost<IWebService>(typeof(WebService)))
            {
                Guid sessionId = service.Client.OpenSession("agency", "agency123");

                Assert.Equal(new[] { "wcf bir", "wcf iki" }, service.Client.GetMessages(sessionId, 10).Select(m => m.Content).ToArray());
                Assert.Equal("wcf iki", service.Client.GetMessagesFromDate(sessionId, day.AddDays(1)).Single().Content);
                // The window from day to day plus one hour covers only the first message, so one
                // is marked and the later "wcf iki" is still returned below.
                Assert.Equal(1, service.Client.MarkMessagesAsReadBetweenDates(sessionId, day, day.AddHours(1)));
                Assert.Equal("wcf iki", service.Client.GetMessagesBetweenDates(sessionId, day, day.AddDays(3)).Single().Content);
                // A count of 5 is an upper bound: only one unread message remains, so the reply is
                // 1 and the inbox is then empty.
                Assert.Equal(1, service.Client.MarkMessagesAsRead(sessionId, 5));
                Assert.Empty(service.Client.GetMessages(sessionId, 5));

                Assert.Equal("wcf ret", service.Client.GetOptOutMessages(sessionId, 5).Single().Content);
                Assert.Equal(1, service.Client.MarkOptOutMessagesAsReadFromDate(sessionId, day));
                Assert.Empty(service.Client.GetOptOutMessagesBetweenDates(sessionId, day, day.AddDays(1)));
            }
        }
    }
}
