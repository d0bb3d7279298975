/*
 * Implements the SOAP service contract by forwarding each operation to one shared API instance.
 * Every operation except OpenSession first validates the session id with ValidateAuthorization and
 * acts under the returned user id. Several operations also refuse to run unless the user's
 * IsApiUsageEnabled setting is on. The client address comes from the current WCF operation context
 * and is passed along where the API asks for it.
 */
namespace SMSCenterWebService.soap
{
    using ZenneNia.API;
    using ZenneNia.WebService;
    using SMSCenter;
    using SMSCenter.Authorizes;
    using SMSCenterWebService.API;
    using SMSCenterWebService.API.ProcessMesage;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Channels;


    public class ProcessMessages : SMSCenterWebService.soap.IProcessMessages
    {
        /// <summary>
        /// Static, so one API instance is shared by all service instances; it is created on first
        /// access through Api.
        /// </summary>
        protected static API m_Api;
        public static API Api
        {
            get
            {
                if (m_Api == null)
                {
                    m_Api = new API();
                }
                return m_Api;
            }
        }

        /// <summary>
        /// Read from the current WCF OperationContext, so it is only available while a service
        /// operation is running.
        /// </summary>
        public string ClientIp
        {
            get
            {
                return (OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty).Address;
            }
        }

        /// <summary>
        /// Passes true for the same flag that ExecuteXmlRequest sets only for opensession; the
        /// returned session id is then used by every other operation.
        /// </summary>
        public Guid OpenSession(string username, string password)
        {
            return Api.ValidateAuthorization(username, password, true, this.ClientIp).SessionId;
        }

        public AccountInfoCollection GetAccountInfo(Guid sessionId)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            // Usage gate: when API usage is disabled, ApiUsageDisabled is thrown with the
            // authorization's description as message.
            if (MainSystem.Context.Users.GetUser(authState.UserId).Settings.IsApiUsageEnabled)
            {
                return Api.GetAccountInfo(authState.UserId);
            }
            throw new APIException(APIError.ApiUsageDisabled, authState.Description);
        }

        public ServerInfoCollection GetServerInfo(Guid sessionId)
        {
            // Needs only a valid session; the API-usage setting is not checked.
            Api.ValidateAuthorization(sessionId);
            return Api.GetServerInfo();
        }

        public IEnumerable<SMSCenterWebService.API.ProcessMessageResult> ProcessSendMessage(Guid sessionId, IEnumerable<ProcessMessage> messages)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            if (MainSystem.Context.Users.GetUser(authState.UserId).Settings.IsApiUsageEnabled)
            {
                return Api.SoapProcessJob(messages, authState.UserId, this.ClientIp);
            }
            throw new APIException(APIError.ApiUsageDisabled, authState.Description);
        }

        /// <summary>
        /// Each key is a message reference whose first character is dropped and the rest parsed as
        /// a job id ("x42" gives 42); the value is a page number. Collection stops once recipient
        /// counts reach 10000. With counts 6000 then 5000, the total hits 11000 and the loop breaks
        /// before adding the second status. Statuses without recipient details are added without
        /// counting.
        /// </summary>
        public IEnumerable<MessageDetailedStatus> GetProcessMessageStatuses(Guid sessionId, Dictionary<string, int> messageIds)
        {
            try
            {
                AuthResponse authState = Api.ValidateAuthorization(sessionId);
                List<MessageDetailedStatus> returnList = new List<MessageDetailedStatus>();
                int addedRecordCount = 0;
                foreach (var messageIdAndPage in messageIds)
                {
                    var jobId = int.Parse(messageIdAndPage.Key.Substring(1));
                    MessageDetailedStatus processMessageStatus = Api.GetProcessDetailedMessageStatuses(jobId, messageIdAndPage.Value, authState.UserId);
                    if (processMessageStatus !=null && processMessageStatus.DetailedRecipientStatus != null)
                    {
                        processMessageStatus.Reference = messageIdAndPage.Key;
                        addedRecordCount += processMessageStatus == null ? 0 : processMessageStatus.DetailedRecipientStatus.Count;
                    }
                    if (addedRecordCount >= 10000)
                    {
                        break;
                    }
                    returnList.Add(processMessageStatus);
                }
                return returnList;
            }
            catch (Exception ex)
            {
                SMSCenter.MainSystem.Context.LogSystemError("GetProcessMessageStatusese err", ex);
                throw;
            }
        }

        /// <summary>
        /// Only the send step checks IsApiUsageEnabled; create and add-recipient need only a valid
        /// session.
        /// </summary>
        public SMSCenterWebService.API.ProcessMessageResult ProcessLargeMessage_Create(Guid sessionId, ProcessLargeMessage largeMessage)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.ProcessLargeMessage(largeMessage, authState.UserId, this.ClientIp);
        }
        public SMSCenterWebService.API.ProcessMessageResult ProcessLargeMessage_AddRecipient(Guid sessionId, string messageId, CustomizedRecipientCollection rcpCollection)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.ProcessLargeMessage_AddRecipient(messageId, rcpCollection, authState.UserId);
        }
        public SMSCenterWebService.API.ProcessMessageResult ProcessLargeMessage_Send(Guid sessionId, string messageId)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            if (SMSCenter.MainSystem.Context.Users.GetUser(authState.UserId).Settings.IsApiUsageEnabled)
            {
                return Api.ProcessLargeMessage_Send(messageId, authState.UserId);
            }
            throw new APIException(APIError.ApiUsageDisabled, authState.Description);
        }

        public IEnumerable<ZenneNia.API.IncomingMessage> GetMessages(Guid sessionId, int count)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.GetMessages(count, authState.UserId);
        }
        public IEnumerable<ZenneNia.API.IncomingMessage> GetMessagesBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.GetMessages(from, to, authState.UserId);
        }
        /// <summary>
        /// Passes null as the end date, so the range is open-ended after from.
        /// </summary>
        public IEnumerable<ZenneNia.API.IncomingMessage> GetMessagesFromDate(Guid sessionId, DateTime from)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.GetMessages(from, null, authState.UserId);
        }
        /// <summary>
        /// Returns the count from the API; the Between and From variants below select by date
        /// instead of by count.
        /// </summary>
        public int MarkMessagesAsRead(Guid sessionId, int count)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkMessagesAsRead(count, authState.UserId);
        }
        public int MarkMessagesAsReadBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkMessagesAsRead(from, to, authState.UserId);
        }
        public int MarkMessagesAsReadFromDate(Guid sessionId, DateTime from)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkMessagesAsRead(from, authState.UserId);
        }
        public IEnumerable<ZenneNia.API.IncomingMessage> GetOptOutMessages(Guid sessionId, int count)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.GetOptOutMessages(count, authState.UserId);
        }
        public IEnumerable<ZenneNia.API.IncomingMessage> GetOptOutMessagesBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.GetOptOutMessages(from, to, authState.UserId);
        }
        /// <summary>
        /// Same open-ended range as GetMessagesFromDate, but over opt-out messages.
        /// </summary>
        public IEnumerable<ZenneNia.API.IncomingMessage> GetOptOutMessagesFromDate(Guid sessionId, DateTime from)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.GetOptOutMessages(from, null, authState.UserId);
        }
        public int MarkOptOutMessagesAsRead(Guid sessionId, int count)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkOptOutMessagesAsRead(count, authState.UserId);
        }
        public int MarkOptOutMessagesAsReadBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkOptOutMessagesAsRead(from, to, authState.UserId);
        }
        public int MarkOptOutMessagesAsReadFromDate(Guid sessionId, DateTime from)
        {
            AuthResponse authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkOptOutMessagesAsRead(from, authState.UserId);
        }
    }

}
