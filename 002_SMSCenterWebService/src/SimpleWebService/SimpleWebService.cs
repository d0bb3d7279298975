/*
 * Implements the simple SMS API, which reads one XML request, authenticates it and returns plain
 * text or small XML fragments. ExecuteRequest parses the document and reads the numeric Action. It
 * then splits UserName into an account part and a numeric suffix, validates credentials through
 * the base class, and dispatches to one Simple* handler that formats base-class results. An
 * exception thrown by parsing, a handler or the base class is caught there and turned into an
 * ErrorCode number, so failures come back as text rather than as exceptions. The GetXmlNode
 * helpers do the child lookups, returning null or throwing XmlNodeMissing when a required node is
 * absent.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using ZenneNia.API;
using SMSCenter.Authorizes;

namespace ZenneNia.SimpleWebService
{
    public class API: APIBase
    {
        /// <summary>
        /// When true, user names carry two extra characters before the numeric suffix, account info
        /// and send results end with a newline, and range status queries return full status lines.
        /// </summary>
        public bool IsMobildevCompatible { get; set; }

        #region Public Properies
        public override string APIName { get { return "/services/simple"; } }

        /// <summary>
        /// Caller address, passed on to authorization and to sending.
        /// </summary>
        public string ClientIp { get; set; }
        #endregion

        #region Constructors
        public API(string clientIp, bool isMobildevCompatible)
        {
            IsMobildevCompatible = isMobildevCompatible;
            ClientIp = clientIp;
        }

        public API(string clientIp, bool isMobildevCompatible, string postedXml)
        {
            IsMobildevCompatible = isMobildevCompatible;
            ClientIp = clientIp;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Handles one request: returns the handler's text on success, or on any failure the
        /// decimal value of the ErrorCode chosen in the catch block.
        /// </summary>
        public string ExecuteRequest(string xml)
        {
            string result;
            try
            {
                if (string.IsNullOrEmpty(xml)) throw new SimpleException(ErrorCode.XmlEmtyError);
                var xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the posted XML are
                // not fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xml);
                if (xmlDoc.DocumentElement == null) throw new SimpleException(ErrorCode.XmlEmtyError);
                // Action degerlerini kontrol
                var xmlNodeAction = GetXmlNode(xmlDoc.DocumentElement, "Action");
                if (xmlNodeAction == null) throw new SimpleException(ErrorCode.ActionError);
                int action;
                // Action must be an integer; a missing node and non-numeric text both give
                // ActionError.
                if (!int.TryParse(xmlNodeAction.InnerText, out action)) throw new SimpleException(ErrorCode.ActionError);
                // UserName&Password degerlerini kontrol
                var nodeUserName = GetXmlNode(xmlDoc.DocumentElement, "UserName", true);
                // Both nodes are required; a missing one throws XmlNodeMissing, which the catch
                // reports as XmlTypeError rather than as a credential error.
                var nodePassWord = GetXmlNode(xmlDoc.DocumentElement, "PassWord", true);
                var userName = nodeUserName.InnerText;
                int userId;
                string account, password;
                if (!IsMobildevCompatible)
                {
                    // User names have the form account-number. For "acme-12", i is 4, account is
                    // "acme", and the suffix "12" must parse as an integer, otherwise the reply is
                    // UserPassWordError.
                    var i = userName.LastIndexOf('-');
                    if (i == -1 || !int.TryParse(userName.Substring(i + 1), out userId))
                        throw new SimpleException(ErrorCode.UserPassWordError);
                    account = userName.Substring(0, i);
                    password = nodePassWord.InnerText;
                }
                else
                {
                    // In compatible mode parsing starts three characters after the last hyphen, so
                    // for "acme-ab12" the suffix is "12". With only one character after the
                    // hyphen, Substring throws, and the catch reports UnknowError.
                    var i = userName.LastIndexOf('-');
                    if (i==-1 || !int.TryParse(userName.Substring(i+3), out userId))
                        throw new SimpleException(ErrorCode.UserPassWordError);
                    account = userName.Substring(0, i);
                    password = nodePassWord.InnerText;
                }
                AuthResponse authorizationResult = null;
                // Any APIException from authorization becomes UserPassWordError, so every
                // authorization failure looks the same to the caller. The handlers use the user id
                // from the authorization result.
                try
                {
                    authorizationResult = ValidateAuthorization(account,password, false, ClientIp);
                }
                catch (APIException)
                {
                    throw new SimpleException(ErrorCode.UserPassWordError);
                }
                //operasyonlar
                switch (action)
                {
                    // Action 0 has no statements of its own and falls into case 1, so both send a
                    // message.
                    case 0:
                        //messages action null goenderilebiliyor.                        
                    case 1:
                        result = SimpleSendMessage(xmlDoc.DocumentElement, authorizationResult.UserId);
                        break;
                    // Actions 2 and 5 query a date range, and 3 and 6 a single id; the second
                    // action of each pair passes detailed as true.
                    case 2:
                        result = SimpleGetStatusRange(xmlDoc.DocumentElement, false, authorizationResult.UserId);
                        break;
                    case 3:
                        result = SimpleGetStatus(xmlDoc.DocumentElement,false, authorizationResult.UserId);
                        break;
                    case 4:
                        result = SimpleGetAccountInfo(xmlDoc.DocumentElement, authorizationResult.UserId);
                        break;
                    case 5:
                        result = SimpleGetStatusRange(xmlDoc.DocumentElement, true, authorizationResult.UserId);
                        break;
                    case 6:
                        result = SimpleGetStatus(xmlDoc.DocumentElement, true, authorizationResult.UserId);
                        break;
                    case 10:
                        result = SimpleGetMessage(xmlDoc.DocumentElement, authorizationResult.UserId);
                        break;
                    case 11:
                        result = SimpleMoveNextMessage(xmlDoc.DocumentElement, authorizationResult.UserId);
                        break;
                    // Actions 90 and 91 are accepted and answered with an empty string without
                    // doing anything.
                    case 90:
                        result = ""; //OK desteklenmicek asp7 ile ayni hata..
                        break;
                    case 91:
                        result = ""; //OK desteklenmicek 11 di bu..
                        break;
                    default:
                        throw new SimpleException(ErrorCode.ActionError);
                }

            }
            catch (Exception ex)
            {
                // Maps the exception to a reply code. SimpleException keeps its own code. The base
                // class's credit, sender-id and missing-node errors become QuotaError,
                // OrignatorError and XmlTypeError. Malformed XML becomes XmlTypeError, and
                // everything else UnknowError.
                var error = ErrorCode.UnknowError;
                if (ex is SimpleException)
                    error = (ex as SimpleException).ErrorCode;
                else if (ex is APIException && (ex as APIException).ErrorCode == APIError.CreditException)
                    error = ErrorCode.QuotaError;
                else if (ex is APIException && (ex as APIException).ErrorCode == APIError.UnknownSenderId)
                    error = ErrorCode.OrignatorError;
                else if (ex is APIException && (ex as APIException).ErrorCode == APIError.XmlNodeMissing)
                    error = ErrorCode.XmlTypeError;
                else if (ex is XmlException)
                    error = ErrorCode.XmlTypeError;
                // The reply is the enum's numeric value as text, with no prefix or wrapper.
                result = ((int)error).ToString();
            }
            return result;
        }

        /// <summary>
        /// Shortcuts to the four-argument overload; these return null when nothing matches.
        /// </summary>
        protected static XmlNode GetXmlNode(XmlNode source, string xpath)
        {
            return GetXmlNode(source, new[] { xpath }, false);
        }

        protected static XmlNode GetXmlNode(XmlNode source, IEnumerable<string> xpath)
        {
            return GetXmlNode(source, xpath, false);
        }

        protected static XmlNode GetXmlNode(XmlNode source, string xpath, bool isMustExist)
        {
            return GetXmlNode(source, new[] { xpath }, isMustExist);
        }

        /// <summary>
        /// Tries each XPath in order relative to source and returns the first match. When none
        /// match it returns null, or, if isMustExist, throws XmlNodeMissing naming every path
        /// tried. Plain names such as "Action" select direct child elements only.
        /// </summary>
        protected static XmlNode GetXmlNode(XmlNode source, IEnumerable<string> xpath, bool isMustExist)
        {
            foreach (var item in xpath)
            {
                var node = source.SelectSingleNode(item);
                if (node != null) return node;
            }
            if (isMustExist) throw new APIException(APIError.XmlNodeMissing, string.Format("node '{0}' not exist.", string.Join(", ", xpath)));
            return null;    
        }
        #endregion

        #region Simple Messages
        /// <summary>
        /// Puts credit on the first line and each comma-separated originator on its own line, so
        /// credit "100" with originators "A,B" gives "100\nA\nB".
        /// </summary>
        protected string SimpleGetAccountInfo(XmlNode nodeGetAccountInfo, int userId)
        {
            var result = new StringBuilder();
            var response = GetAccountInfo(userId);
            result.Append(response["credit"]);
            result.Append('\n');
            result.Append(response["originators"].Replace(',', '\n'));
            if (IsMobildevCompatible)
                result.Append('\n');
            return result.ToString();
        }

        /// <summary>
        /// Builds one SMS Message from the request. A Messages node makes it personalized, with one
        /// recipient per child, each needing Mesgbody and Number; otherwise the required Numbers
        /// text is split into plain recipients. The top-level Mesgbody is required in both cases
        /// and becomes the trimmed content.
        /// </summary>
        protected Message SimpleGetSendMessage(XmlNode nodeSendMessage)
        {
			var message = new Message("sms");
            var nodeSenderId = GetXmlNode(nodeSendMessage, "Originator");
            // SenderId is set only when an Originator node is present.
            if (nodeSenderId != null) message.SenderId =  nodeSenderId.InnerText;
            
            var nodeRecipients = GetXmlNode(nodeSendMessage, "Messages");
            if (nodeRecipients != null)
            {
                foreach (XmlNode item in nodeRecipients)
                {
                    var msgBody = GetXmlNode(item, "Mesgbody", true).InnerText;
                    var number = GetXmlNode(item, "Number", true).InnerText;
                    message.Recipients.Add(new Recipient { Address = number, PersonalizedMessage = msgBody });
                    // Set inside the loop, so an empty Messages node leaves the message
                    // unpersonalized with no recipients.
                    message.IsPersonalized = true;
                }
            }
            else
            {
                var numbers = GetXmlNode(nodeSendMessage, "Numbers", true);
                // Numbers may be separated by ';' or ','. Empty entries are kept, so "111;;222"
                // yields three recipients, one with an empty address.
                foreach (string number in numbers.InnerText.Split(";,".ToCharArray()))
                {
                    message.Recipients.Add(new Recipient { Address = number });
                }
            }

            var nodeSendDate = GetXmlNode(nodeSendMessage, "SDate");
            if (nodeSendDate != null && !string.IsNullOrEmpty(nodeSendDate.InnerText))
            {
                // SDate is read as yyyyMMddHHmm and rebuilt as "yyyy-MM-dd HH:mm". Characters past
                // the twelfth are ignored, and shorter text makes Substring throw, which is
                // reported as UnknowError.
                var sendDateText = nodeSendDate.InnerText.Substring(0, 4) + "-" + nodeSendDate.InnerText.Substring(4, 2) + "-" +
                                   nodeSendDate.InnerText.Substring(6, 2) + " " + nodeSendDate.InnerText.Substring(8, 2) + ":" +
                                   nodeSendDate.InnerText.Substring(10, 2);
                // The parsed time is taken as server local time and converted to UTC; without
                // SDate the send time is now.
                message.SendDate = DateTime.Parse(sendDateText).ToUniversalTime();
            }
            else
            {
                message.SendDate = DateTime.UtcNow;
            }
            var messageContent = GetXmlNode(nodeSendMessage, "Mesgbody", true);
            message.Content = messageContent.InnerText.Trim();
            return message;
        }

        /// <summary>
        /// Sends the single built message and writes one "ID:&lt;id&gt;" line per recipient, so ids
        /// 7 and 8 give "ID:7\nID:8". Compatible mode adds a newline after each response's block.
        /// </summary>
        protected string SimpleSendMessage(XmlNode nodeSendMessage, int userId)
        {
            var result = new StringBuilder();
            var messagesToSend = new[]{SimpleGetSendMessage(nodeSendMessage)};
            var requestResult = SendMessages(messagesToSend, true, userId, ClientIp);
            var i = 0;
            foreach (var smsResponse in requestResult)
            {
                // A per-message exception is rethrown so ExecuteRequest can map it, for example
                // CreditException to QuotaError; any text built so far is dropped.
                if (smsResponse.Exception != null)
                    throw smsResponse.Exception;
                foreach (var recipient in smsResponse.Recipients)
                {
                    // The counter runs across all responses, so separators go only between ids,
                    // never before the first.
                    if (i++ > 0)
                        result.Append('\n');
                    result.Append(@"ID:");
                    result.Append(recipient.MessageId);
                }
                if (IsMobildevCompatible)
                    result.Append('\n');
            }
            return result.ToString();
        }

        /// <summary>
        /// Looks up one id from MsgID; non-numeric text makes int.Parse throw, reported as
        /// UnknowError. The short form lists "id address code" per recipient, with code 1 for
        /// waiting, 2 delivered, 3 error and 0 otherwise. The detailed form returns a MainmsgBody
        /// XML element.
        /// </summary>
        protected string SimpleGetStatus(XmlNode nodeGetStatus, bool detailed, int userId)
        {
            var idNode = GetXmlNode(nodeGetStatus, "MsgID", true);
            var ids = new[] {int.Parse(idNode.InnerText)};
            if (!detailed)
            {
                var result = new StringBuilder();
                foreach (var item in GetMessageStatuses(ids, userId))
                {
                    if (result.Length > 0)
                        result.Append('\n');
                    result.Append(item.MessageId);
                    result.Append(' ');
                    result.Append(item.RecipientAddress);
                    result.Append(' ');
                    switch (item.Status)
                    {
                        case RecipientStatus.Waiting:
                            result.Append('1');
                            break;
                        case RecipientStatus.Delivered:
                            result.Append('2');
                            break;
                        case RecipientStatus.Error:
                            result.Append('3');
                            break;
                        default:
                            result.Append('0');
                            break;
                    }
                }
                return result.ToString();
            }
            
            var messages = GetSentMessage(ids, userId);
            var doc = new XmlDocument();
            foreach (var item in messages)
            {
                var eMessage = doc.CreateElement("MainmsgBody");
                var eMessageId = doc.CreateElement("MsgId");
                eMessageId.InnerText = item.MessageId.ToString();
                eMessage.AppendChild(eMessageId);
                var eMessageSender = doc.CreateElement("Originator");
                eMessageSender.InnerText = item.SenderId;
                eMessage.AppendChild(eMessageSender);
                var eMessageCreateDate = doc.CreateElement("CDate");
                // Dates are shown in server local time, and an unset date (DateTime.MinValue) is
                // shown as the current time.
                eMessageCreateDate.InnerText = (item.CreateDate != DateTime.MinValue ? item.CreateDate.ToLocalTime() : DateTime.Now).ToString(@"yyyy-MM-dd HH:mm:ss");
                eMessage.AppendChild(eMessageCreateDate);
                var eMessageSendDate = doc.CreateElement("SDate");
                eMessageSendDate.InnerText = (item.SendDate != DateTime.MinValue ? item.SendDate.ToLocalTime() : DateTime.Now).ToString(@"yyyy-MM-dd HH:mm:ss");
                eMessage.AppendChild(eMessageSendDate);
                var eMessageBody = doc.CreateElement("Mesgbody");
                eMessageBody.InnerText = item.Content;
                eMessage.AppendChild(eMessageBody);
                var eRecipients = doc.CreateElement("Recipients");
                foreach (var recipient in item.Recipients)
                {
                    var eRecipient = doc.CreateElement("Recipient");
                    var eRecipientNumber = doc.CreateElement("Address");
                    eRecipientNumber.InnerText = recipient.Address;
                    eRecipient.AppendChild(eRecipientNumber);
                    var eRecipientStatus = doc.CreateElement("Status");
                    eRecipientStatus.InnerText = recipient.Status.ToString();
                    eRecipient.AppendChild(eRecipientStatus);

                    var eRecipientErrorCode = doc.CreateElement("ECode");
                    // ECode, Date and Text are appended even when left empty. ECode is filled only
                    // for Error, and Date only for Delivered with a known delivery date, so each
                    // Recipient has the same five children.
                    if(recipient.Status == RecipientStatus.Error)
                    {
                        eRecipientErrorCode.InnerText = recipient.ErrorCode.ToString();
                    }
                    eRecipient.AppendChild(eRecipientErrorCode);
                    

                    var eRecipientDeliveryDate = doc.CreateElement("Date");
                    if (recipient.Status == RecipientStatus.Delivered && recipient.DeliveryDate != DateTime.MinValue)
                    {
                        eRecipientDeliveryDate.InnerText = recipient.DeliveryDate.ToLocalTime().ToString(@"yyy-MM-dd HH:mm:ss");
                    }
                    eRecipient.AppendChild(eRecipientDeliveryDate);

                    var eRecipientMessage = doc.CreateElement("Text");
                    if (!String.IsNullOrEmpty(recipient.PersonalizedMessage))
                    {
                        eRecipientMessage.InnerText = recipient.PersonalizedMessage;
                    }
                    eRecipient.AppendChild(eRecipientMessage);

                    eRecipients.AppendChild(eRecipient);
                }
                eMessage.AppendChild(eRecipients);
                doc.AppendChild(eMessage);
            }
            // The document is built without an XML declaration, so OuterXml is just the element
            // markup.
            return doc.OuterXml;
        }

        /// <summary>
        /// Returns statuses for the FDate to LDate range. Both dates are required and parsed with
        /// the server's culture; either one failing gives DateError.
        /// </summary>
        protected string SimpleGetStatusRange(XmlNode nodeGetStatus, bool detailed, int userId)
        {
            var result = new StringBuilder();
            var nodeFirstDate = GetXmlNode(nodeGetStatus, "FDate", true);
            var nodeLastDate = GetXmlNode(nodeGetStatus, "LDate", true);
            DateTime fromDate, lastDate;
            if (!(DateTime.TryParse(nodeFirstDate.InnerText, out fromDate) && DateTime.TryParse(nodeLastDate.InnerText, out lastDate)))
                throw new SimpleException(ErrorCode.DateError);
            // LDate is moved to 23:59:59 of its day, so the whole last day is included whatever
            // time was given.
            lastDate = new DateTime(lastDate.Year, lastDate.Month, lastDate.Day, 23, 59, 59);
            foreach (var item in GetMessageStatuses(fromDate, lastDate, userId))
            {
                if (result.Length > 0)
                    result.Append('\n');
                // Detailed requests and compatible mode get "id address code" lines, as in
                // SimpleGetStatus; otherwise only the message id, one per line.
                if (IsMobildevCompatible | detailed)
                {
                    result.Append(item.MessageId);
                    result.Append(' ');
                    result.Append(item.RecipientAddress);
                    result.Append(' ');
                    switch (item.Status)
                    {
                        case RecipientStatus.Waiting:
                            result.Append('1');
                            break;
                        case RecipientStatus.Delivered:
                            result.Append('2');
                            break;
                        case RecipientStatus.Error:
                            result.Append('3');
                            break;
                        default:
                            result.Append('0');
                            break;
                    }
                }
                else
                {
                    result.Append(item.MessageId);
                }

            }
            return result.ToString();
        }

        /// <summary>
        /// Fetches at most one incoming message and returns it as a message element; the loop
        /// returns on its first item. With no message available the reply is the MsgIdError code,
        /// and the request node is not read.
        /// </summary>
        protected string SimpleGetMessage(XmlNode nodeGetMessage, int userId)
        {
            var messages = GetMessages(1, userId);
            var doc = new XmlDocument();
            foreach (var item in messages)
            {
                var eMsg = doc.CreateElement("message");
                var eMsgId = doc.CreateElement("id");
                eMsgId.InnerText = item.MessageId.ToString();
                eMsg.AppendChild(eMsgId);
                var eFrom = doc.CreateElement("from");
                eFrom.InnerText = item.SenderId;
                eMsg.AppendChild(eFrom);
                var eTo = doc.CreateElement("to");
                // Only the first recipient's address is reported as the destination.
                eTo.InnerText = item.Recipients[0].Address;
                eMsg.AppendChild(eTo);
                var eDate = doc.CreateElement("date");
                eDate.InnerText = (item.SendDate != DateTime.MinValue ? item.SendDate.ToLocalTime() : DateTime.Now).ToString(@"yyyy-MM-dd HH:mm:ss");
                eMsg.AppendChild(eDate);
                var eMsgType = doc.CreateElement("type");
                eMsgType.InnerText = item.MessageType;
                eMsg.AppendChild(eMsgType);
                var eMsgTitle = doc.CreateElement("subject");
                eMsgTitle.InnerText = item.Subject;
                eMsg.AppendChild(eMsgTitle);
                var eMsgBody = doc.CreateElement("content");
                eMsgBody.InnerText = item.Content;
                eMsg.AppendChild(eMsgBody);
                doc.AppendChild(eMsg);
                return  doc.OuterXml; 
            }
            throw new SimpleException(ErrorCode.MsgIdError);
        }

        /// <summary>
        /// Marks one incoming message as read and replies "OK+" without looking at the returned
        /// count.
        /// </summary>
        protected string SimpleMoveNextMessage(XmlNode nodeMoveNextMessage, int userId)
        {
            MarkMessagesAsRead(1, userId);
            return "OK+";
        }
        #endregion
    }
}
