/*
 * Serves an XML request/response API for sending and tracking SMS and MMS messages. ExecuteRequest
 * parses a packet, builds the auth header and authorizes it through base-class calls, then
 * dispatches on the lowercase name of the first child of /packet/body to one Xml* handler. Each
 * handler reads its node through the GetXmlNode helpers, calls a base-class operation such as
 * SendMessages or GetMessageStatuses, and writes the result into a fresh "ok" packet from
 * GetResponsePacket. Failures travel as exceptions back to ExecuteRequest, which turns them into a
 * type "error" packet. The MMS handlers also write decoded attachments to per-request temp folders
 * and run ffmpeg to build video files.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Web;
using System.Collections;
using GARMENIA.MMS;
using GARMENIA.MMS.Enums;
using GARMENIA.MMS.Smil;
using SMSCenter.Authorizes;
using GARMENIA.App.Client.MMS.Web.UI;
using ZenneNia.API;
using GARMENIA.CommonLibrary.Mime;
using static SMSCenter.MainSystem;
using SMSCenter.Gateway.Messages;
using ProcessMesage = SMSCenterWebService.API.ProcessMesage;
using MessageStatus = ZenneNia.API.MessageStatus;
using SMSCenterWebService.API;
using System.Text;
using System.Collections.Generic;

using SMSCenterWebService;

namespace ZenneNia.XmlWebService
{
	/// <summary>
	/// Implements the base API under the name /services/xml. Every request enters through
	/// ExecuteRequest, and each protected Xml* method expects the action node that ExecuteRequest
	/// hands it, not the whole packet. RequestPacketAuthHeader is the only state kept on the
	/// instance between calls.
	/// </summary>
	public class API : ZenneNia.API.APIBase
	{
		/// <summary>
		/// API'nin çalışmasını sağlayan fonksiyondur.
		/// </summary>
		/// <param name="xml">Gelen xml paketidir.</param>
		/// <returns>Geriye 'XmlDocument' objesi döndürür.</returns>
		public XmlDocument ExecuteRequest(string xml, string clientIp)
		{
			// Returns a response document in every case rather than throwing: the three catch
			// blocks log the exception with the client IP and wrap it into an error packet. The
			// auth header is parsed and passed to ValidateAuthorization before the action name is
			// dispatched, so even ping goes through authorization first. Example:
			// <packet><header><auth userName="u"
			// password="p"/></header><body><ping/></body></packet> yields a packet with type "ok"
			// and an empty <ping/> element, provided authorization does not throw.
			try
			{
				// A null or empty input is reported as XmlEmptyError before any parsing. A
				// whitespace-only string passes this check and fails in LoadXml instead, as an
				// XmlException.
				if (string.IsNullOrEmpty(xml))
					throw new APIException(APIError.XmlEmptyError, "no input to process.");

				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver set, external DTDs or entities referenced by the input are not
				// fetched while the document loads.
				xmlDocument.XmlResolver = null;
				// Malformed XML throws XmlException here, which the second catch reports as
				// XmlDocumentError carrying the parser's message.
				xmlDocument.LoadXml(xml);

				if (xmlDocument.DocumentElement == null)
					throw new APIException(APIError.XmlEmptyError, "documentElement does not exist.");

				// The auth element is required, so its absence raises XmlNodeMissing. The parsed
				// header is stored on the instance before validation runs.
				XmlNode nodeHeader = GetXmlNode(xmlDocument, "/packet/header/auth", true);
				RequestPacketAuthHeader = new PacketAuthHeader(nodeHeader);

				// Only the first child of /packet/body is treated as the action and any further
				// siblings are ignored. A body with no children gives null here, which becomes the
				// MissingActionNode error.
				XmlNode requestNode = GetXmlNode(xmlDocument, "/packet/body", true).FirstChild;
				if (requestNode == null)
					throw new APIException(APIError.MissingActionNode, "/packet doesn't contain any action node.");

				// Validation
				string requestName = requestNode.Name.ToLowerInvariant();

				// PacketAuthHeader sets Username to string.Empty exactly when it took the
				// sessionId path, so a non-empty name selects the credential check. The third
				// argument is true only for the opensession action, and the session branch passes
				// the Guid alone. The returned SessionId and UserId feed the handlers below.
				AuthResponse authResponse;
				if (RequestPacketAuthHeader.Username != string.Empty)
					authResponse = ValidateAuthorization(RequestPacketAuthHeader.Username, RequestPacketAuthHeader.Password,
						requestName == "opensession", clientIp);
				else
					authResponse = ValidateAuthorization(RequestPacketAuthHeader.SessionId);

				// Matching uses the lowercased name, so SendMessage and sendmessage behave the
				// same, and several aliases share one handler. Note that sendmessage, sendmessages
				// and sendmessagemass go to XmlSendMessages2, while sendmessage2 goes to
				// XmlSendMessages.
				switch (requestName)
				{
						// Oturum açma.
					case "opensession":
						return XmlOpenSession(requestNode, authResponse.SessionId.ToString());

						// Kullanıcı bilgisini alma
					case "accountinfo":
					case "getaccountinfo":
						// Both names reach the account handler, which uses only the authorized
						// user id and does not read the request node.
						return XmlGetAccountInfo(requestNode, authResponse.UserId);

						// Sistem bilgisini alma
					case "getserverinfo":
					case "serverinfo":
						return XmlGetServerInfo(requestNode);

						// Mesaj gönderme
					case "sendmessage":
					case "sendmessages":
					case "sendmessagemass":
						return XmlSendMessages2(requestNode, authResponse.UserId, clientIp);

					case "sendmessage2":
						return XmlSendMessages(requestNode, authResponse.UserId, clientIp);

						// Mms Mesajı Gönderme
					case "sendmms":
						return XmlSendMms(requestNode, authResponse.UserId, clientIp);

						//Mesaj durumunu alma
					case "getstatus":
					case "getmessagestatus":
						// getstatus and getmessagestatus share one handler. The id format it
						// expects depends on whether the ids came back grouped or per recipient
						// from the send handlers.
						return XmlGetMessageStatus(requestNode, authResponse.UserId);

					case "getdetailedmessagestatus":
						return XmlGetDetailedMessageStatus(requestNode, authResponse.UserId);

					case "getmessage":
						return XmlGetMessage(requestNode, authResponse.UserId);

						//Mesaj ınbox okuma
					case "movenextmessage":
						return XmlMoveNextMessage(requestNode, authResponse.UserId);

					case "getoptoutmessage":
						return XmlGetOptOutMessage(requestNode, authResponse.UserId);

						// Opt Out mesajlar
					case "moveoptoutnextmessage":
						return XmlMoveOptOutNextMessage(requestNode, authResponse.UserId);

					case "ping":
						return XmlPing(requestNode);

					case "processmessage":
						// processmessage takes a separate path from sendmessage: messages are
						// parsed by XmlProcessJob and sent through SoapProcessJob, and MMS content
						// is built while parsing.
						return XmlProcessMessages(requestNode, authResponse.UserId, clientIp);

					case "getprocessmessagestatus":
						return XmlGetProcessMessageStatus(requestNode, authResponse.UserId);

					case "processlargemessage_create":
						// The create, addrecipient and send commands for large messages are
						// separate actions. AddRecipient and Send both require a messageId string
						// that starts with "J".
						return XmlProcessLargeMessageCreate(requestNode, authResponse.UserId, clientIp);

					case "processlargemessage_addrecipient":
						return XmlProcessLargeMessage_AddRecipient(requestNode, authResponse.UserId, clientIp);

					case "processlargemessage_send":
						return XmlProcessLargeMessage_Send(requestNode, authResponse.UserId, clientIp);
					default:
						// The error text shows the element name with its original casing, not the
						// lowercased form used for matching.
						throw new APIException(APIError.UnknownCommand, string.Format("unknown node '{0}'", requestNode.Name));
				}
			}
			catch (APIException ex)
			{
				// APIExceptions from handlers, from GetXmlNode, from PacketAuthHeader, and those
				// rethrown from per-message send results all keep their own error code in the
				// reply.
				Context.LogWebServiceInfo("WebService API EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace + " ClientIP: " + clientIp);
				return GetResponsePacket(ex);
			}
			catch (XmlException ex)
			{
				Context.LogWebServiceInfo("WebService XML EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace + " ClientIP: " + clientIp);
				// The parser exception is kept as the inner exception, so GetErrorNode lists it
				// under debug/innerException.
				return GetResponsePacket(new APIException(APIError.XmlDocumentError, ex.Message, ex));
			}
			catch (Exception ex)
			{
				Context.LogWebServiceInfo("WebService EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace + " ClientIP: " + clientIp);
				// Any other exception, such as a FormatException from int.Parse or a
				// NullReferenceException from an absent attribute, is reported as APIError.Unknown
				// with its message.
				return GetResponsePacket(new APIException(APIError.Unknown, ex.Message, ex));
			}
		}

		/// <summary>
		/// Geriye hata olmadığını belirten standart response döndürür.
		/// </summary>
		/// <returns>Geriye 'XmlDocument' objesi döndürür.</returns>
		protected static XmlDocument GetResponsePacket()
		{
			// Shorthand for a success packet, <packet version="1.0" type="ok"/>, to which the
			// handlers append their result elements.
			return GetResponsePacket("ok");
		}

		/// <summary>
		/// Response paketi geriye döndürür.
		/// </summary>
		/// <param name="type">"packet" elementinde "type" attribute değeri </param>
		/// <returns>Response paketi geriye döndürür. <see cref="XmlDocument"/>objesi döndürür</returns>
		protected static XmlDocument GetResponsePacket(string type)
		{
			// Builds a new document whose root is <packet> with version fixed at 1.0 and the given
			// type. Each call returns its own document, so nodes created for one response are
			// never appended to another.
			var xmlDocument = new XmlDocument();

			var nodePacket = xmlDocument.CreateElement("packet");
			var attributeVersion = xmlDocument.CreateAttribute("version");
			attributeVersion.InnerText = "1.0";
			nodePacket.Attributes.Append(attributeVersion);

			var attributeType = xmlDocument.CreateAttribute("type");
			attributeType.InnerText = type;
			nodePacket.Attributes.Append(attributeType);

			xmlDocument.AppendChild(nodePacket);
			return xmlDocument;
		}

		/// <summary>
		/// Hata paketi geriye döndürür.
		/// </summary>
		/// <param name="exception">
		/// <see cref="Exception"/>
		/// APIException veya başka bir hata olabilir. Her olasılık için hazırdır.
		/// </param>
		/// <returns>
		/// Geriye döndürülen <see cref="XmlDocument"/>
		/// </returns>
		public static XmlDocument GetResponsePacket(APIException exception)
		{
			// The error packet holds one <error> element under the root. GetErrorNode builds it
			// from the same document so that it can be appended.
			var xmlDocResponse = GetResponsePacket("error");
			var nodeError = GetErrorNode(exception, xmlDocResponse);
			xmlDocResponse.DocumentElement.AppendChild(nodeError);
			return xmlDocResponse;
		}

		/// <summary>
		/// Hata xml'i oluşturur.
		/// </summary>
		/// <param name="exception">
		/// Exception APIException veya başka bir Exception tipinde olabilir. Her ikisi de bu metod tarafından işlenebilir.
		/// </param>
		/// <returns>
		/// İşlemler sonucunda <see cref="XmlNode"/> döndürülr.
		/// </returns>
		public static XmlNode GetErrorNode(Exception exception, XmlDocument xmlDocument)
		{
			// Exceptions that are not APIException get code Unknown, while API exceptions keep
			// their own code.
			var errorCode = APIError.Unknown;
			if (exception is APIException)
				errorCode = ((APIException)exception).ErrorCode;

			var nodeError = xmlDocument.CreateElement("error");
			var nodeCode = xmlDocument.CreateElement("code");
			// The numeric code is zero-padded to three digits: an enum value of 7 becomes "007"
			// and 123 stays "123".
			nodeCode.InnerText = ((int)errorCode).ToString("000");
			nodeError.AppendChild(nodeCode);
			var nodeDescription = xmlDocument.CreateElement("description");
			nodeDescription.InnerText = exception.Message;
			nodeError.AppendChild(nodeDescription);

			// The debug element records the whole exception chain. Each level writes <type> with
			// the short class name and <message>, and when there is an inner exception a nested
			// <innerException> element becomes the target for the next level. For an APIException
			// wrapping an XmlException the result is debug/type, debug/message,
			// debug/innerException/type and debug/innerException/message.
			var nodeDebug = xmlDocument.CreateElement("debug");

			var nodeCurrent = nodeDebug;
			Exception debugException = exception;

			while (true)
			{
				XmlElement nodeType = xmlDocument.CreateElement("type");
				nodeType.InnerText = debugException.GetType().Name;
				nodeCurrent.AppendChild(nodeType);

				XmlElement nodeMessage = xmlDocument.CreateElement("message");
				nodeMessage.InnerText = debugException.Message;
				nodeCurrent.AppendChild(nodeMessage);

				// The loop ends at the innermost exception, so the nesting depth equals the length
				// of the InnerException chain.
				if (debugException.InnerException == null) break;

				XmlElement nodeInnerException = xmlDocument.CreateElement("innerException");
				nodeCurrent.AppendChild(nodeInnerException);
				nodeCurrent = nodeInnerException;
				debugException = debugException.InnerException;
			}

			nodeError.AppendChild(nodeDebug);
			return nodeError;
		}

		/// <summary>
		/// Verilen <paramref name="xpath"/>'e göre XmlNode üzerinde araştırma yapar.
		/// </summary>
		/// <param name="source">
		/// Arama yapılacak <see cref="XmlNode"/>
		/// </param>
		/// <param name="xpath">
		/// Aranacak 'XPATH' yolu.
		/// </param>
		/// <returns>
		/// Aranan <see cref="XmlNode"/> döndürülür.
		/// </returns>
		protected static XmlNode GetXmlNode(XmlNode source, string xpath)
		{
			// Single path, optional node: returns null when nothing matches.
			return GetXmlNode(source, new[] { xpath }, false);
		}

		/// <summary>
		/// Verilen <paramref name="xpath"/>'e göre XmlNode üzerinde araştırma yapar.
		/// </summary>
		/// <param name="source">
		/// Arama yapılacak <see cref="XmlNode"/>
		/// </param>
		/// <param name="xpath">
		/// Aranacak 'XPATH' yolu.
		/// </param>
		/// <returns>
		/// Aranan <see cref="XmlNode"/> döndürülür.
		/// </returns>
		protected static XmlNode GetXmlNode(XmlNode source, IEnumerable<string> xpath)
		{
			// Several alternative paths, optional node: returns null when none match.
			return GetXmlNode(source, xpath, false);
		}

		/// <summary>
		/// Verilen <paramref name="xpath"/>'e göre XmlNode üzerinde araştırma yapar.
		/// </summary>
		/// <param name="source">
		/// Arama yapılacak <see cref="XmlNode"/>
		/// </param>
		/// <param name="xpath">
		/// Aranacak 'XPATH' yolu.
		/// </param>
		/// <param name="isMustExist">
		/// 'True' ise ve aranılan <paramref name="xpath"/> bulunamazsa <see cref="APIException"/> oluşturulur.
		/// </param>
		/// <returns>
		/// Aranan <see cref="XmlNode"/> döndürülür.
		/// </returns>
		protected static XmlNode GetXmlNode(XmlNode source, string xpath, bool isMustExist)
		{
			// Single path, with the caller choosing whether a missing match is an error.
			return GetXmlNode(source, new[] { xpath }, isMustExist);
		}

		/// <summary>
		/// Verilen <paramref name="xpath"/>'e göre XmlNode üzerinde araştırma yapar.
		/// </summary>
		/// <param name="source">
		/// Arama yapılacak <see cref="XmlNode"/>
		/// </param>
		/// <param name="xpath">
		/// Aranacak 'XPATH' yolu.
		/// </param>
		/// <param name="isMustExist">
		/// 'True' ise ve aranılan <paramref name="xpath"/> bulunamazsa <see cref="APIException"/> oluşturulur.
		/// </param>
		/// <returns>
		/// Aranan <see cref="XmlNode"/> döndürülür.
		/// </returns>
		protected static XmlNode GetXmlNode(XmlNode source, IEnumerable<string> xpath, bool isMustExist)
		{
			// Paths are tried in order and the first match wins, so for { "from", "senderid" } a
			// from element hides any senderid element. Paths are relative to source unless they
			// start with '/'. When none match and isMustExist is set, the message lists every path
			// tried, e.g. "node 'to, recipients' not exist."; otherwise null is returned and
			// callers must check for it.
			foreach (string path in xpath)
			{
				XmlNode node = source.SelectSingleNode(path);
				if (node != null)
					return node;
			}

			if (isMustExist)
				throw new APIException(APIError.XmlNodeMissing, string.Format("node '{0}' not exist.", string.Join(", ", xpath)));
			return null;
		}

		/// <summary>
		/// Session paketi oluşturur.
		/// </summary>
		/// <param name="nodeOpenSession">
		/// <see cref="XmlNode"/>
		/// </param>
		/// <param name="sessionId">
		/// 'XML API' oturum kimliğidir (Session Id).
		/// </param>
		/// <returns>
		/// Session xml paketi döndürülür.
		/// </returns>
		protected XmlDocument XmlOpenSession(XmlNode nodeOpenSession, string sessionId)
		{
			// Puts the session id produced by ValidateAuthorization into a <sessionId> element and
			// does not read the request node. A client can send this value back in
			// /packet/header/auth/sessionId, where PacketAuthHeader parses it as a Guid.
			XmlDocument xmlDocumentSession = GetResponsePacket();

			XmlElement nodeSessionId = xmlDocumentSession.CreateElement("sessionId");
			nodeSessionId.InnerText = sessionId;
			xmlDocumentSession.DocumentElement.AppendChild(nodeSessionId);

			return xmlDocumentSession;
		}

		/// <summary>
		/// Hesap bilgilerini içeren xml paketi oluşturur.
		/// </summary>
		/// <param name="nodeGetAccountInfo">
		/// <see cref="XmlNode"/>
		/// </param>
		/// <param name="userId">
		/// Sistemdeki kullanıcının kimliğidir.
		/// </param>
		/// <returns>
		/// Hesap bilgilerini içeren xml paketi döndürülür.
		/// </returns>
		protected XmlDocument XmlGetAccountInfo(XmlNode nodeGetAccountInfo, int userId)
		{
			// Each key/value pair from GetAccountInfo becomes a child element named after its key,
			// so every key must be a valid XML element name or CreateElement throws.
			XmlDocument xmlDocumentAccountInfo = GetResponsePacket();

			XmlElement nodeAccountInfo = xmlDocumentAccountInfo.CreateElement("accountInfo");
			foreach (KeyValuePair<string, string> pair in GetAccountInfo(userId))
			{
				XmlElement nodePairKey = xmlDocumentAccountInfo.CreateElement(pair.Key);
				nodePairKey.InnerText = pair.Value;
				nodeAccountInfo.AppendChild(nodePairKey);
			}
			xmlDocumentAccountInfo.DocumentElement.AppendChild(nodeAccountInfo);

			return xmlDocumentAccountInfo;
		}

		/// <summary>
		/// Sistem bilgilerini içeren xml paketi döndürür.
		/// </summary>
		/// <param name="nodeGetServerInfo">
		/// <see cref="XmlNode"/>
		/// </param>
		/// <returns>
		/// Geriye Sistem bilgilerini içeren xml paketi döndürüyor.
		/// </returns>
		protected XmlDocument XmlGetServerInfo(XmlNode nodeGetServerInfo)
		{
			// Same layout as XmlGetAccountInfo, with the pairs from GetServerInfo placed under
			// <serverInfo>. The request node is not read.
			XmlDocument xmlDocumentServerInfo = GetResponsePacket();

			XmlElement nodeServerInfo = xmlDocumentServerInfo.CreateElement("serverInfo");
			foreach (KeyValuePair<string, string> pair in GetServerInfo())
			{
				XmlElement nodePairKey = xmlDocumentServerInfo.CreateElement(pair.Key);
				nodePairKey.InnerText = pair.Value;
				nodeServerInfo.AppendChild(nodePairKey);
			}
			xmlDocumentServerInfo.DocumentElement.AppendChild(nodeServerInfo);

			return xmlDocumentServerInfo;
		}

		/// <summary>
		/// Göenderilen 'XML' paketinden mesaj objesi oluşturur.
		/// </summary>
		/// <param name="nodeSendMessage">
		/// <see cref="XmlNode"/>
		/// </param>
		/// <returns>
		/// <see cref="Message"/>
		/// </returns>
		protected ZenneNia.API.Message XmlGetSendMessage(XmlNode nodeSendMessage)
		{
			// Turns one sendMessage-style node into a Message. The type is required, recipients
			// come from to or recipients, content comes from data or content, and every other
			// field is optional. The type is lowercased and trimmed, so " SMS " is accepted as
			// sms. personalizedsms is mapped to sms before the Message is built, which also
			// subjects it to the character replacement in GetReplacedSmsText.
			string messageType = GetXmlNode(nodeSendMessage, "type", true).InnerText.ToLower().Trim();

			if (messageType == "personalizedsms")
				messageType = "sms";

			ZenneNia.API.Message message = new ZenneNia.API.Message(messageType);

			// Eight type names are accepted: sms, unicodesms, mms, wappush, tckimliksms,
			// tckimlikunicodesms, verginosms and turkcesms. Any other value is rejected with
			// XmlNodeValue. This list differs from the one XmlProcessJob uses.
			if (message == null || !(messageType.Equals("sms") || messageType.Equals("unicodesms") || messageType.Equals("mms") || messageType.Equals("wappush") || messageType.Equals("tckimliksms") || messageType.Equals("tckimlikunicodesms") || messageType.Equals("verginosms") || messageType.Equals("turkcesms")))
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/sendMessage/type value not valid message type"));

			// from takes precedence over senderid. When neither is present, SenderId keeps the
			// Message's own default.
			XmlNode nodeSenderId = GetXmlNode(nodeSendMessage, new[] { "from", "senderid" }, false);
			if (nodeSenderId != null)
				message.SenderId = nodeSenderId.InnerText;

			// A to or recipients element is required, and it may use one of two formats. Without
			// <recipient> children its text is split on ';' and ',' with empty pieces dropped, so
			// "5551;5552,,5553" yields three recipients. With children, each child is handled
			// below and the element's plain text is ignored.
			XmlNode nodeRecipients = GetXmlNode(nodeSendMessage, new[] { "to", "recipients" }, true);
			XmlNodeList nodeRecipientList = nodeRecipients.SelectNodes("recipient");

			if (nodeRecipientList.Count == 0)
			{
				foreach (string addressItem in nodeRecipients.InnerText.Split(";,".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
				{
					message.Recipients.Add(new Recipient { Address = addressItem });
				}
			}
			else
			{
				foreach (XmlNode nodeRecipient in nodeRecipientList)
				{
					// A recipient element without an address attribute is skipped without any
					// error.
					XmlAttribute nodeAddress = nodeRecipient.Attributes["address"];
					if (nodeAddress != null)
					{
						XmlAttribute nodeFriendlyName = nodeRecipient.Attributes["friendlyName"];
						string recipientFriendlyName = nodeFriendlyName != null ? nodeFriendlyName.InnerText : null;

						// Empty element text means an ordinary recipient. Non-empty text marks the
						// whole message as personalized. When an isData attribute is present (its
						// value is not read), the text is stored as raw UTF-8 data. Otherwise it
						// becomes a per-recipient text that goes through the same SMS character
						// replacement as the main content.
						if (string.IsNullOrEmpty(nodeRecipient.InnerText))
							message.Recipients.Add(new Recipient { Address = nodeAddress.InnerText, Name = recipientFriendlyName });
						else
						{
							if (nodeRecipient.Attributes["isData"] != null)
							{
								message.IsPersonalized = true;
								message.Recipients.Add(new Recipient
								{
									Address = nodeAddress.InnerText,
									Name = recipientFriendlyName,
									PersonalizedData = Encoding.UTF8.GetBytes(nodeRecipient.InnerText)
								});
							}
							else
							{
								message.IsPersonalized = true;

								// The normalized type is passed here, so recipients of a
								// personalizedsms message also have their letters replaced.
								string personalMessage = GetReplacedSmsText(messageType, nodeRecipient.InnerText.Trim());

								message.Recipients.Add(new Recipient
								{
									Address = nodeAddress.InnerText,
									Name = recipientFriendlyName,
									PersonalizedMessage = personalMessage
								});
							}
						}
					}
				}
			}

			// concat is preferred over maxparts. An empty element is ignored, and text that is not
			// an integer, such as "3a", is rejected with XmlNodeValue.
			XmlNode nodeMaxParts = GetXmlNode(nodeSendMessage, new[] { "concat", "maxparts" }, false);
			if (nodeMaxParts != null && nodeMaxParts.InnerText != string.Empty)
			{
				int maxPart;
				if (!int.TryParse(nodeMaxParts.InnerText, out maxPart))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/concat value not an integer.");
				message.MaxParts = maxPart;
			}

			XmlNode nodeSubject = GetXmlNode(nodeSendMessage, "subject", false);
			if (nodeSubject != null)
				message.Subject = nodeSubject.InnerText;

			// The url value is stored as the WAPPUSH_URL header rather than on a property of its
			// own.
			XmlNode nodeUrl = GetXmlNode(nodeSendMessage, "url", false);
			if (nodeUrl != null)
				message.Headers["WAPPUSH_URL"] = nodeUrl.InnerText;

			XmlNode nodeHeaders = GetXmlNode(nodeSendMessage, "headers", false);
			if (nodeHeaders != null)
			{
				// Every <header> element needs a name attribute. Without one, Attributes["name"]
				// is null, and the NullReferenceException reaches ExecuteRequest as an Unknown
				// error.
				foreach (XmlNode nodeHeader in nodeHeaders.SelectNodes("header"))
					message.Headers.Add(nodeHeader.Attributes["name"].InnerText, nodeHeader.InnerText);
			}

			// sendDate takes precedence. sendSecond is read only when sendDate is absent or empty,
			// and it counts from the current UTC time, so sendSecond 300 gives now plus five
			// minutes. With neither, the message is stamped with the current UTC time.
			DateTime sendDate = DateTime.UtcNow;
			XmlNode nodeSendDate = GetXmlNode(nodeSendMessage, "sendDate", false);
			if (nodeSendDate != null && !string.IsNullOrEmpty(nodeSendDate.InnerText))
			{
				if (!DateTime.TryParse(nodeSendDate.InnerText, out sendDate))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/sendDate can't convert date");
			}
			else
			{
				XmlNode nodeSendSeconds = GetXmlNode(nodeSendMessage, "sendSecond", false);
				if (nodeSendSeconds != null && !string.IsNullOrEmpty(nodeSendSeconds.InnerText))
				{
					int sendSeconds;
					if (!int.TryParse(nodeSendSeconds.InnerText, out sendSeconds))
						throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/sendSecond value not an integer.");
					sendDate = sendDate.AddSeconds(sendSeconds);
				}
			}
			message.SendDate = sendDate;

			// Validity is stored in seconds. An expireDate is converted relative to the send date
			// computed above: sending at 10:00 with an expiry of 12:00 gives 7200, and an expiry
			// before the send time gives a negative number. Otherwise validityPeriod, then
			// expireSecond, is read as seconds, and 0 is used when none of them is given.
			int expireSecond = 0;
			XmlNode nodeExpireDate = GetXmlNode(nodeSendMessage, "expireDate", false);
			if (nodeExpireDate != null && !string.IsNullOrEmpty(nodeExpireDate.InnerText))
			{
				DateTime expireDate;
				if (!DateTime.TryParse(nodeExpireDate.InnerText, out expireDate))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/expireDate can't convert date");
				// The cast truncates toward zero, so a difference of 90.7 seconds is stored as 90.
				expireSecond = (int)expireDate.Subtract(sendDate).TotalSeconds;
			}
			else
			{
				XmlNode nodeExpireSecond = GetXmlNode(nodeSendMessage, new[] { "validityPeriod", "expireSecond" }, false);
				if (nodeExpireSecond != null && !string.IsNullOrEmpty(nodeExpireSecond.InnerText))
				{
					if (!int.TryParse(nodeExpireSecond.InnerText, out expireSecond))
						throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/validityPeriod value not an integer.");
				}
			}
			message.ValidityPeriod = expireSecond;

			// data or content is required. Without <mimepart> children, the trimmed text becomes
			// the body, with SMS character replacement for the sms type. With them, each part
			// becomes an attachment and an optional <mimebody> child supplies the body.
			XmlNode nodeContent = GetXmlNode(nodeSendMessage, new[] { "data", "content" }, true);
			XmlNodeList nodeMimeParts = nodeContent.SelectNodes("mimepart");
			if (nodeMimeParts.Count == 0)
			{
				message.Content = GetReplacedSmsText(messageType, nodeContent.InnerText.Trim());
			}
			else
			{
				// The collection is created only when the Message does not already have one.
				if (message.Attachments == null)
					message.Attachments = new MimeAttachmentCollection();
				foreach (XmlNode nodeMimePart in nodeMimeParts)
				{
					var mimeAttachment = new MimeAttachment();

					XmlAttribute nodeMimePartEncoding = nodeMimePart.Attributes["encoding"];
					if (nodeMimePartEncoding != null)
						mimeAttachment.EncodingType = (MimeEncoding)Enum.Parse(typeof(MimeEncoding), nodeMimePartEncoding.InnerText, true);

					XmlAttribute nodeMimePartName = nodeMimePart.Attributes["filename"];
					if (nodeMimePartName != null)
						mimeAttachment.Filename = nodeMimePartName.InnerText;

					XmlAttribute nodeMimePartContentType = nodeMimePart.Attributes["mimetype"];
					if (nodeMimePartContentType != null)
						mimeAttachment.Mimetype = nodeMimePartContentType.InnerText;

					// Data holds the UTF-8 bytes of the element text exactly as written, so a
					// base64 part is stored still encoded. Unlike the MMS path, nothing is decoded
					// or written to disk here.
					mimeAttachment.Data = Encoding.UTF8.GetBytes(nodeMimePart.InnerText);

					message.Attachments.Add(mimeAttachment);
				}

				var mimeBody = nodeContent["mimebody"];
				if (mimeBody != null)
					message.Content = string.IsNullOrEmpty(mimeBody.InnerText.Trim()) ? mimeBody.InnerXml.Trim() : mimeBody.InnerText.Trim();
			}

			return message;
		}

		/// <summary>
		/// Applies only to the plain sms type; every other type, including unicodesms and
		/// turkcesms, gets the text back unchanged. For sms, null or empty text becomes "". Letters
		/// such as ü, ğ, ı, ş, ö, ç and their capitals become the nearest ASCII letters, and curly
		/// single quotes become '. For example, "Günaydın" becomes "Gunaydin". Dotless ı maps to i
		/// and dotted İ maps to I.
		/// </summary>
		private string GetReplacedSmsText(string messageType, string text)
		{
			if (messageType != "sms")
				return text;

			if (string.IsNullOrEmpty(text))
				return "";

			return text.Replace('ü', 'u')
                .Replace('Ü', 'U')
                .Replace('ğ', 'g')
                .Replace('Ğ', 'G')
                .Replace('İ', 'I')
                .Replace('ı', 'i')
                .Replace('Ş', 'S')
                .Replace('ş', 's')
                .Replace('Ö', 'O')
                .Replace('ö', 'o')
                .Replace('Ç', 'C')
                .Replace('ç', 'c')
                .Replace('’', '\'')
                .Replace('‘', '\'')
                .Replace('’', '\'');
		}

		/// <summary>
		/// <see cref="XmlNode"/> container'ının içerisinde mesaj objesi olmalı. Bu metod bunu kontrol eder.
		/// </summary>
		/// <param name="nodeSendMessage">
		/// <see cref="XmlNode"/>
		/// </param>
		/// <param name="userId">
		/// Sistemdeki kullanıcının kimliğidir.
		/// </param>
		/// <returns>
		/// İşlemler sonucunda <see cref="XmlDocument"/> döndürülür.
		/// </returns>
		protected XmlDocument XmlSendMessages(XmlNode nodeSendMessage, int userId, string clientIp)
		{
			// Handles sendmessage2. When the node has <message> children, each child is parsed
			// separately by XmlGetSendMessage; otherwise the node itself is the only message. All
			// messages are parsed before any is sent, so one invalid message rejects the whole
			// request. Only useGrouping="1", exactly that string, turns on grouped ids.
			var messageList = new List<ZenneNia.API.Message>();

			var messageNodes = nodeSendMessage.SelectNodes("message");
			var nodeUseGrouping = nodeSendMessage.Attributes["useGrouping"];

			bool isMultipleSender = messageNodes.Count > 0;
			bool useGrouping = nodeUseGrouping != null && nodeUseGrouping.InnerText == "1";

			if (isMultipleSender)
			{
				foreach (XmlNode itemMessage in messageNodes)
					messageList.Add(XmlGetSendMessage(itemMessage));
			}
			else
			{
				messageList.Add(XmlGetSendMessage(nodeSendMessage));
			}

			// SendMessages receives the negated useGrouping flag. The response does not echo any
			// reference to the input messages, so each reply <message> can be matched to its input
			// only by position.
			var results = SendMessages(messageList, !useGrouping, userId, clientIp);


			var xmlDocumentResponse = GetResponsePacket();
			// In multiple mode, failures are reported per message. isSuccessful is "1" or "0", and
			// a failed message carries an <error> element built like the packet-level error while
			// the packet type stays "ok".
			if (isMultipleSender)
			{
				var nodeMessages = xmlDocumentResponse.CreateElement("messages");
				foreach (var result in results)
				{
					var nodeMessage = xmlDocumentResponse.CreateElement("message");
					nodeMessage.SetAttribute("isSuccessful", result.IsSuccessful ? "1" : "0");

					if (result.Exception != null)
					{
						var nodeError = GetErrorNode(result.Exception, xmlDocumentResponse);
						nodeMessage.AppendChild(nodeError);
					}
					else
					{
						var nodeMsgIdList = xmlDocumentResponse.CreateElement("msgIdList");
						// Grouped mode lists one plain id for each MessageIds entry. Otherwise
						// each recipient gets a composite id made of two ten-digit zero-padded
						// numbers: message 42 and recipient 7 give "0000000042-0000000007", the
						// form that XmlGetMessageStatus splits on '-'.
						if (useGrouping)
						{
							foreach (int messageId in result.MessageIds)
							{
								var nodeMsgId = xmlDocumentResponse.CreateElement("msgId");
								nodeMsgId.InnerText = messageId.ToString();
								nodeMsgIdList.AppendChild(nodeMsgId);
							}
						}
						else
						{
							foreach (var recipient in result.Recipients)
							{
								var nodeMsgId = xmlDocumentResponse.CreateElement("msgId");
								nodeMsgId.InnerText =
									string.Format("{0:0000000000}-{1:0000000000}", recipient.MessageId, recipient.RecipientId);
								nodeMsgIdList.AppendChild(nodeMsgId);
							}
						}
						nodeMessage.AppendChild(nodeMsgIdList);
					}
					nodeMessages.AppendChild(nodeMessage);
				}
				xmlDocumentResponse.DocumentElement.AppendChild(nodeMessages);
				return xmlDocumentResponse;
			}

			// Single-message mode: the first result that carries an exception is rethrown, so
			// ExecuteRequest turns it into an error packet and no ids are returned. Otherwise each
			// result adds its own msgIdList directly under the root.
			foreach (var result in results)
			{
				if (result.Exception != null)
					throw result.Exception;
				var nodeMsgIdList = xmlDocumentResponse.CreateElement("msgIdList");
				if (useGrouping)
				{

					foreach (int messageId in result.MessageIds)
					{
						var nodeMsgId = xmlDocumentResponse.CreateElement("msgId");
						nodeMsgId.InnerText = messageId.ToString();
						nodeMsgIdList.AppendChild(nodeMsgId);
					}

				}
				else
				{
					foreach (var recipient in result.Recipients)
					{
						var nodeMsgId = xmlDocumentResponse.CreateElement("msgId");
						nodeMsgId.InnerText =
							string.Format("{0:0000000000}-{1:0000000000}", recipient.MessageId, recipient.RecipientId);
						nodeMsgIdList.AppendChild(nodeMsgId);
					}
				}
				xmlDocumentResponse.DocumentElement.AppendChild(nodeMsgIdList);
			}
			return xmlDocumentResponse;
		}

		/// <summary>
		/// Geriye belirtilen <paramref name="nodeGetMessageStatus"/> noduna karşılık gelen mesaj durumunu döndürür.
		/// </summary>
		/// <param name="nodeGetMessageStatus">
		/// Durum öğrenilmesi istenen <see cref="XmlNode"/>
		/// </param>
		/// <param name="userId">
		/// Sistemdeki kullanıcının kimliğidir.
		/// </param>
		/// <returns>
		/// Mesaj durumu <see cref="XmlDocument"/> olarak döndürür.
		/// </returns>
		protected XmlDocument XmlGetMessageStatus(XmlNode nodeGetMessageStatus, int userId)
		{
			IEnumerable<MessageStatus> statuses;

			// The id format must match the one used when sending. With useGrouping="1", each msgId
			// is parsed as a plain int, and non-numeric text throws FormatException, reported as
			// Unknown. Without it, each msgId must be two integers joined by '-'. Ids that do not
			// fit are skipped silently, so a request containing only bad ids returns an empty
			// list.
			XmlAttribute nodeUseGrouping = nodeGetMessageStatus.Attributes["useGrouping"];
			if (nodeUseGrouping != null && nodeUseGrouping.InnerText == "1")
			{
				var messageIds = new List<int>();
				foreach (XmlNode nodeMessageId in GetXmlNode(nodeGetMessageStatus, "msgIdList", true).SelectNodes("msgId"))
				{
					messageIds.Add(int.Parse(nodeMessageId.InnerText));
				}

				statuses = GetMessageStatuses(messageIds, userId);
			}
			else
			{
				var recipients = new List<Recipient>();
				foreach (XmlNode nodeMessageId in GetXmlNode(nodeGetMessageStatus, "msgIdList", true).SelectNodes("msgId"))
				{
					int messageId;
					int recipientId;
					// "0000000042-0000000007" splits into two parts, parsed as message 42 and
					// recipient 7, while "42-7-1" has three parts and is dropped.
					var messageIdParts = nodeMessageId.InnerText.Split('-');
					if (messageIdParts.Length != 2 || !int.TryParse(messageIdParts[0], out messageId) ||
						 !int.TryParse(messageIdParts[1], out recipientId))
						continue;

					var recipient = new Recipient { MessageId = messageId, RecipientId = recipientId };
					recipients.Add(recipient);
				}

				statuses = GetMessageStatuses(recipients, userId);
			}

			XmlDocument xmlDocumentStatuses = GetResponsePacket();
			var nodeStatusList = xmlDocumentStatuses.CreateElement("msgStatusList");
			// Each status yields scode from Status, ecode from StatusId, the address, and a date
			// in yyyy-MM-dd HH:mm:ss. A DeliveryDate equal to DateTime.MinValue leaves <date>
			// empty rather than printing the minimum value.
			foreach (MessageStatus messageStatus in statuses)
			{
				var nodeStatus = xmlDocumentStatuses.CreateElement("status");

				var nodeScode = xmlDocumentStatuses.CreateElement("scode");
				nodeScode.InnerText = messageStatus.Status.ToString();
				nodeStatus.AppendChild(nodeScode);
				var nodeEcode = xmlDocumentStatuses.CreateElement("ecode");
				nodeEcode.InnerText = messageStatus.StatusId.ToString();
				nodeStatus.AppendChild(nodeEcode);
				var nodeAddress = xmlDocumentStatuses.CreateElement("address");
				nodeAddress.InnerText = messageStatus.RecipientAddress;
				nodeStatus.AppendChild(nodeAddress);
				var nodeDate = xmlDocumentStatuses.CreateElement("date");
				if (messageStatus.DeliveryDate != DateTime.MinValue)
					nodeDate.InnerText = messageStatus.DeliveryDate.ToString("yyyy-MM-dd HH:mm:ss");
				nodeStatus.AppendChild(nodeDate);

				nodeStatusList.AppendChild(nodeStatus);
			}
			xmlDocumentStatuses.DocumentElement.AppendChild(nodeStatusList);
			return xmlDocumentStatuses;
		}

		/// <summary>
		/// Geriye belirtilen <paramref name="nodeGetMessage"/> noduna karşılık gelen mesajları döndürür.
		/// </summary>
		/// <param name="nodeGetMessage">
		/// Durum öğrenilmesi istenen <see cref="XmlNode"/>
		/// </param>
		/// <param name="userId">
		/// Sistemdeki kullanıcının kimliğidir.
		/// </param>
		/// <returns>
		/// Mesajlar <see cref="XmlDocument"/> olarak döndürür.
		/// </returns>
		protected XmlDocument XmlGetMessage(XmlNode nodeGetMessage, int userId)
		{
			IEnumerable<IncomingMessage> incomingMessages;

			// Three query modes are chosen by attributes. from and to together give a range; from
			// alone gives an open-ended range, with null passed for the end; anything else gives a
			// count of messages, 1 by default. A to attribute without from is ignored. Dates and
			// count are read with Parse, so bad values throw FormatException, reported as Unknown.
			if (nodeGetMessage.Attributes["from"] != null && nodeGetMessage.Attributes["to"] != null)
			{
				var fromDate = DateTime.Parse(nodeGetMessage.Attributes["from"].InnerText);
				var toDate = DateTime.Parse(nodeGetMessage.Attributes["to"].InnerText);
				incomingMessages = GetMessages(fromDate, toDate, userId);
			}
			else if (nodeGetMessage.Attributes["from"] != null)
			{
				var fromDate = DateTime.Parse(nodeGetMessage.Attributes["from"].InnerText);
				incomingMessages = GetMessages(fromDate, null, userId);
			}
			else
			{
				int count = 1;
				if (nodeGetMessage.Attributes["count"] != null)
				{
					count = int.Parse(nodeGetMessage.Attributes["count"].InnerText);
				}

				incomingMessages = GetMessages(count, userId);
			}

			XmlDocument xmlDocumentIncomingMessages = GetResponsePacket();
			var nodeMessages = xmlDocumentIncomingMessages.CreateElement("getMessage");

			foreach (IncomingMessage incomingMessage in incomingMessages)
			{
				var nodeMessage = xmlDocumentIncomingMessages.CreateElement("message");

				var nodeId = xmlDocumentIncomingMessages.CreateElement("id");
				nodeId.InnerText = incomingMessage.MessageId.ToString();
				nodeMessage.AppendChild(nodeId);
				var nodeSenderId = xmlDocumentIncomingMessages.CreateElement("from");
				nodeSenderId.InnerText = incomingMessage.SenderId;
				nodeMessage.AppendChild(nodeSenderId);
				var nodeRecipientAddress = xmlDocumentIncomingMessages.CreateElement("to");
				// Only the first recipient's address is written as <to>.
				nodeRecipientAddress.InnerText = incomingMessage.Recipients[0].Address;
				nodeMessage.AppendChild(nodeRecipientAddress);
				var nodeChannel = xmlDocumentIncomingMessages.CreateElement("channel");
				nodeChannel.InnerText = incomingMessage.Channel;
				nodeMessage.AppendChild(nodeChannel);
				var nodeDate = xmlDocumentIncomingMessages.CreateElement("date");
				// A SendDate equal to DateTime.MinValue is replaced by the current UTC time at the
				// moment of the reply, so <date> always holds a formatted value.
				nodeDate.InnerText = (incomingMessage.SendDate != DateTime.MinValue ? incomingMessage.SendDate : DateTime.UtcNow).ToString("yyyy-MM-dd HH:mm:ss");
				nodeMessage.AppendChild(nodeDate);
				var nodeType = xmlDocumentIncomingMessages.CreateElement("type");
				nodeType.InnerText = incomingMessage.MessageType;
				nodeMessage.AppendChild(nodeType);

				var nodeSubject = xmlDocumentIncomingMessages.CreateElement("subject");
				nodeSubject.InnerText = incomingMessage.Subject;
				nodeMessage.AppendChild(nodeSubject);

				var nodeContent = xmlDocumentIncomingMessages.CreateElement("content");
				nodeContent.InnerText = incomingMessage.Content;
				nodeMessage.AppendChild(nodeContent);

				nodeMessages.AppendChild(nodeMessage);
			}
			xmlDocumentIncomingMessages.DocumentElement.AppendChild(nodeMessages);

			return xmlDocumentIncomingMessages;
		}


		/// <summary>
		/// Sonraki mesajları okunur hale getirir.
		/// </summary>
		/// <param name="nodeMoveNextMessage">
		/// <see cref="XmlNode"/>
		/// </param>
		/// <param name="userId">
		/// Sistemdeki kullanıcının kimliğidir.
		/// </param>
		/// <returns>
		/// Standart 'xml' sonucu döndürür.
		/// </returns>
		protected XmlDocument XmlMoveNextMessage(XmlNode nodeMoveNextMessage, int userId)
		{
			// Reads count the same way as the count branch of XmlGetMessage, 1 by default, and
			// passes it to MarkMessagesAsRead. The reply only confirms with an empty
			// <moveNextMessage/> element and does not list which messages were marked.
			int count = 1;
			if (nodeMoveNextMessage.Attributes["count"] != null)
			{
				count = int.Parse(nodeMoveNextMessage.Attributes["count"].InnerText);
			}

			MarkMessagesAsRead(count, userId);

			XmlDocument xmlDocumentIncomingMessages = GetResponsePacket();
			XmlElement nodeMessages = xmlDocumentIncomingMessages.CreateElement("moveNextMessage");
			xmlDocumentIncomingMessages.DocumentElement.AppendChild(nodeMessages);

			return xmlDocumentIncomingMessages;
		}

		/// <summary>
		/// Ping sorgusunda standart cevap paketi oluşturur.
		/// </summary>
		/// <param name="nodePing">
		/// <see cref="XmlNode"/>
		/// </param>
		/// <returns>
		/// Standart xml response packet döndürür.
		/// </returns>
		protected XmlDocument XmlPing(XmlNode nodePing)
		{
			// Returns an "ok" packet with an empty <ping/> element. The request node is not read.
			var xmlDocumentPong = GetResponsePacket();
			var nodePong = xmlDocumentPong.CreateElement("ping");
			xmlDocumentPong.DocumentElement.AppendChild(nodePong);
			return xmlDocumentPong;
		}

		/// <summary>
		/// Göenderilen 'XML' paketinden mesaj objesi oluşturur.
		/// </summary>
		/// <param name="nodeSendMessage">
		/// <see cref="XmlNode"/>
		/// </param>
		/// <param name="userId">
		/// Sistemdeki kullanıcının kimliğidir.
		/// </param>
		/// <returns>
		/// Geriye 'XML' sonuç paketi döndürür.
		/// </returns>
		protected XmlDocument XmlSendMms(XmlNode nodeSendMessage, int userId, string clientIp)
		{
			// Builds one MMS through XmlGetSendMMS, which also writes files and runs ffmpeg, and
			// then sends it with false as the second SendMessages argument. Only plain MessageIds
			// are listed, never composite recipient ids, and a failed result is rethrown so that
			// it becomes an error packet.
			var message = XmlGetSendMMS(nodeSendMessage, userId);

			var results = SendMessages(new List<ZenneNia.API.Message> { message }, false, userId, clientIp);

			XmlDocument xmlDocumentResponse = GetResponsePacket();

			foreach (var result in results)
			{
				if (result.Exception != null)
					throw result.Exception;
				var nodeMsgIdList = xmlDocumentResponse.CreateElement("msgIdList");
				foreach (int messageId in result.MessageIds)
				{
					var nodeMsgId = xmlDocumentResponse.CreateElement("msgId");
					nodeMsgId.InnerText = messageId.ToString();
					nodeMsgIdList.AppendChild(nodeMsgId);
				}
				xmlDocumentResponse.DocumentElement.AppendChild(nodeMsgIdList);
			}
			return xmlDocumentResponse;
		}
		/// <summary>
		/// Göenderilen 'XML' paketinden mesaj objesi oluşturur.
		/// </summary>
		/// <param name="nodeSendMessage">
		/// <see cref="XmlNode"/>
		/// </param>
		/// <param name="userId">
		/// Sistemdeki kullanıcının kimliğidir.
		/// </param>
		/// <returns>
		/// Oluşturulan mesaj objesini döndürür.
		/// </returns>
		protected ZenneNia.API.Message XmlGetSendMMS(XmlNode nodeSendMessage, int userId)
		{
			// The type is always mms, and no type element is read. Sender, headers, send time and
			// expiry are read as in XmlGetSendMessage, with two differences: recipients come only
			// from delimited text, and the subject is stored as a Subject header. The content then
			// goes through one of three build paths, which write files under a per-request temp
			// folder.
			var message = new ZenneNia.API.Message("mms");

			XmlNode nodeSenderId = GetXmlNode(nodeSendMessage, new[] { "from", "senderid" }, false);
			if (nodeSenderId != null)
				message.SenderId = nodeSenderId.InnerText;

			// Recipients come only from the element's text, split on ';' and ','. Nested elements
			// contribute just their text.
			foreach (string addressItem in GetXmlNode(nodeSendMessage, new[] { "to", "recipients" }, true).InnerText.Split(";,".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
			{
				message.Recipients.Add(new Recipient { Address = addressItem });
			}

			XmlNode nodeSubject = GetXmlNode(nodeSendMessage, "subject", false);
			if (nodeSubject != null)
				message.Headers.Add("Subject", nodeSubject.InnerText);

			XmlNode nodeHeaders = GetXmlNode(nodeSendMessage, "headers", false);
			if (nodeHeaders != null)
			{
				foreach (XmlNode nodeHeader in nodeHeaders.SelectNodes("header"))
					message.Headers.Add(nodeHeader.Attributes["name"].InnerText, nodeHeader.InnerText);
			}

			// Send time and validity follow the same precedence and defaults as XmlGetSendMessage:
			// sendDate over sendSecond; expireDate over validityPeriod over expireSecond; validity
			// 0 when none is given.
			DateTime sendDate = DateTime.UtcNow;
			XmlNode nodeSendDate = GetXmlNode(nodeSendMessage, "sendDate", false);
			if (nodeSendDate != null && !string.IsNullOrEmpty(nodeSendDate.InnerText))
			{
				if (!DateTime.TryParse(nodeSendDate.InnerText, out sendDate))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/sendDate can't convert date");
			}
			else
			{
				XmlNode nodeSendSeconds = GetXmlNode(nodeSendMessage, "sendSecond", false);
				if (nodeSendSeconds != null && !string.IsNullOrEmpty(nodeSendSeconds.InnerText))
				{
					int sendSeconds;
					if (!int.TryParse(nodeSendSeconds.InnerText, out sendSeconds))
						throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/sendSecond value not an integer.");
					sendDate = sendDate.AddSeconds(sendSeconds);
				}
			}
			message.SendDate = sendDate;

			int expireSecond = 0;
			XmlNode nodeExpireDate = GetXmlNode(nodeSendMessage, "expireDate", false);
			if (nodeExpireDate != null && !string.IsNullOrEmpty(nodeExpireDate.InnerText))
			{
				DateTime expireDate;
				if (!DateTime.TryParse(nodeExpireDate.InnerText, out expireDate))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/expireDate can't convert date");
				expireSecond = (int)expireDate.Subtract(sendDate).TotalSeconds;
			}
			else
			{
				XmlNode nodeExpireSecond = GetXmlNode(nodeSendMessage, new[] { "validityPeriod", "expireSecond" }, false);
				if (nodeExpireSecond != null && !string.IsNullOrEmpty(nodeExpireSecond.InnerText))
				{
					if (!int.TryParse(nodeExpireSecond.InnerText, out expireSecond))
						throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/validityPeriod value not an integer.");
				}
			}
			message.ValidityPeriod = expireSecond;
			// The folder name joins the local time's year, month, day, hour, minute, second and
			// millisecond with no padding or separators. The folder sits under
			// Context.Paths.Tmp/<userId>/MMSFiles/.
			DateTime dtime = DateTime.Now;
			string MsgId = dtime.Year.ToString() + dtime.Month.ToString() + dtime.Day.ToString() + dtime.Hour.ToString() + dtime.Minute.ToString() + dtime.Second.ToString() + dtime.Millisecond.ToString();
			// A trailing separator is appended because the code below builds file paths by plain
			// concatenation, as in TmpImageRepo + videofileName.
			var TmpImageRepo = System.IO.Path.Combine(Context.Paths.Tmp, userId.ToString(), "MMSFiles", MsgId) + Path.DirectorySeparatorChar;
			if (!Directory.Exists(TmpImageRepo)) { Directory.CreateDirectory(TmpImageRepo); }
			int videoDuration = 0;
			bool is3GpVideo = false;
			string videofileName = "";
			string aveaText = "";
			XmlNode nodeContent = GetXmlNode(nodeSendMessage, new[] { "data", "content" }, true);
			XmlAttribute sendAsVideoAttr = nodeContent.Attributes["SendAsVideo"];
			// SendAsVideo defaults to true. When present, it must read true or false in any case,
			// or bool.Parse throws FormatException, reported as Unknown. It is read before the
			// mimeparts are checked.
			bool sendAsVideo = sendAsVideoAttr != null ? bool.Parse(sendAsVideoAttr.InnerText) : true;

			XmlNodeList nodeMimeParts = nodeContent.SelectNodes("mimepart");
			// Without <mimepart> children, the trimmed text becomes the content as it is and no
			// files are written, although the temp folder has already been created.
			if (nodeMimeParts.Count == 0)
				message.Content = nodeContent.InnerText.Trim();
			else
			{
				if (message.Attachments == null)
					message.Attachments = new MimeAttachmentCollection();
				foreach (XmlNode nodeMimePart in nodeMimeParts)
				{
					var mimeAttachment = new MimeAttachment();
					XmlAttribute nodeMimePartFilename = nodeMimePart.Attributes["filename"];
					// Quotes are stripped and Path.GetFileName drops any directory part, so
					// filename="../x/a.jpg" is written as a.jpg inside the temp folder.
					mimeAttachment.Filename = nodeMimePartFilename != null ? Path.GetFileName(nodeMimePartFilename.InnerText.Replace("\"", "")) : "";
					XmlAttribute nodeMimePartMimetype = nodeMimePart.Attributes["mimetype"];
					mimeAttachment.Mimetype = nodeMimePartMimetype != null ? nodeMimePartMimetype.InnerText : "";
					XmlAttribute nodeMimePartDuration = nodeMimePart.Attributes["duration"];
					// The duration is read as whole seconds, and a value that is not an integer
					// throws FormatException.
					mimeAttachment.Duration = nodeMimePartDuration != null ? int.Parse(nodeMimePartDuration.InnerText) : 0;

					// Data keeps the UTF-8 bytes of the base64 text, while the decoded bytes go to
					// disk under the part's file name. The ffmpeg and image steps below read these
					// files, not Data. Invalid base64 throws FormatException.
					mimeAttachment.Data = Encoding.UTF8.GetBytes(nodeMimePart.InnerText);
					message.Attachments.Add(mimeAttachment);
					var decodedBytes = Convert.FromBase64String(nodeMimePart.InnerText);
					System.IO.File.WriteAllBytes(System.IO.Path.Combine(TmpImageRepo, mimeAttachment.Filename), decodedBytes);
					// videoDuration sums the durations of all parts, but is3GpVideo and
					// videofileName are overwritten on each pass, so they describe the last part
					// only. For parts [a.jpg, clip.3gp] the 3gp branch is taken; for [clip.3gp,
					// a.jpg] it is not.
					videoDuration += mimeAttachment.Duration;
					is3GpVideo = mimeAttachment.Mimetype == "video/3gp" ? true : false;
					videofileName = mimeAttachment.Filename;
				}

				// 3gp branch: when the last part is video/3gp, that file becomes a single video
				// slide whose length in milliseconds comes from VideoSuresi.
				if (is3GpVideo)
				{
					var smildoc = new SmilDocument();
					smildoc.AddVideoSlide(TmpImageRepo + videofileName, VideoSuresi(TmpImageRepo + videofileName));
					message.Content = smildoc.BuildSmilText();
					aveaText = smildoc.BuildAveaMMSText();
				}
				else if (sendAsVideo)
				{
					// Video branch, the default: all parts are turned into one .3gp file by
					// CreateVideo, and the slide length is the summed duration in milliseconds, so
					// parts of 3 and 4 seconds give 7000.
					var smildoc = new SmilDocument();
					List<ZenneNia.API.MimeAttachment> mmsImageFile = new List<ZenneNia.API.MimeAttachment>();

					mmsImageFile.AddRange(message.Attachments.ToArray());

					videofileName = CreateVideo(mmsImageFile, TmpImageRepo, userId);

					smildoc.AddVideoSlide(videofileName, videoDuration * 1000);
					message.Content = smildoc.BuildSmilText();
					aveaText = smildoc.BuildAveaMMSText();
				}
				else
				{
					// Slide-show branch, taken when SendAsVideo is false: CreateVideo still runs,
					// so its .3gp is produced and later copied unless a GIF part replaces
					// videofileName. The message itself is built with one image slide per part.
					List<ZenneNia.API.MimeAttachment> mmsImageFile = new List<ZenneNia.API.MimeAttachment>();

					mmsImageFile.AddRange(message.Attachments.ToArray());

					videofileName = CreateVideo(mmsImageFile, TmpImageRepo, userId);




					var doc = new GARMENIA.MMS.Smil.MmsDocument();
					var slideIndex = 0;
					foreach (ZenneNia.API.MimeAttachment mimeAttachment in mmsImageFile)
					{
						string filetype = Path.GetExtension(mimeAttachment.Filename);
						filetype = filetype.Substring(1).ToLower();
						// videofileName ends as the path of the last GIF part when there is one,
						// and otherwise keeps the .3gp path; [a.jpg, b.gif, c.png] ends with
						// b.gif. That file is the one copied and named in MmsFilePath below.
						videofileName = filetype == "gif" ? Path.Combine(TmpImageRepo, mimeAttachment.Filename) : videofileName;
						// The Bitmap is opened only to read the pixel size and is disposed before
						// the file is reopened for its bytes. Every part in this branch must
						// therefore be an image that System.Drawing can load.
						var image = new Bitmap(TmpImageRepo + mimeAttachment.Filename);
						Size size = image.Size;
						image.Dispose();

						var fileStream = System.IO.File.OpenRead(TmpImageRepo + mimeAttachment.Filename);
						byte[] buffer = new byte[fileStream.Length];
						fileStream.Read(buffer, 0, Convert.ToInt32(fileStream.Length));
						fileStream.Close();
						var imageData = new MediaData();
						// ConvertImage receives the raw file bytes, the measured size and the
						// lowercase extension. The MIME type is built from that extension, so .JPG
						// gives image/jpg.
						imageData.Data = MMRules.ConvertImage(buffer, size, filetype);
						imageData.MimeType = "image/" + filetype;
						imageData.SlideIndex = slideIndex;
						slideIndex++;
						imageData.FileName += HttpUtility.UrlPathEncode(mimeAttachment.Filename);
						var doc_slide = new GARMENIA.MMS.Smil.MmsSlide();
						// Each slide is shown for its part's duration in seconds. The height is
						// fixed at 320, while the width is the image's own width.
						doc_slide.Duration = TimeSpan.FromSeconds(Convert.ToDouble(mimeAttachment.Duration));
						doc_slide.Height = 320;
						doc_slide.Image = imageData;
						doc_slide.LayoutTemplate = SlideLayoutTeamplate.Image;
						doc_slide.Width = size.Width;
						doc_slide.DataLength = buffer.Length;
						doc.Slides.Add(doc_slide);
					}


					var content = doc.ToSmil();
					aveaText = doc.ToAveaText();

					// The content is a multipart body. main.smil comes first as 8-bit UTF-8; then,
					// for each slide, its image follows as base64 and any text part as 8-bit, each
					// named by its file name.
					GARMENIA.MMS.Mime.Multipart multipart = new GARMENIA.MMS.Mime.Multipart("smilDoc");
					multipart.Parts.Add(new GARMENIA.MMS.Mime.ContentPart("application/smil; name=main.smil; charset=utf-8", "main.smil", ETransferEncodingTypes.EightBit, Encoding.UTF8.GetBytes(content)));
					foreach (GARMENIA.MMS.Smil.MmsSlide slide in doc.Slides)
					{
						if (slide.Image != null)
							multipart.Parts.Add(new GARMENIA.MMS.Mime.ContentPart(slide.Image.MimeType + "; name=" + slide.Image.FileName, slide.Image.FileName, ETransferEncodingTypes.Base64, slide.Image.Data));
						if (slide.Text != null)
							multipart.Parts.Add(new GARMENIA.MMS.Mime.ContentPart(slide.Text.MimeType + "; name=" + slide.Text.FileName, slide.Text.FileName, ETransferEncodingTypes.EightBit, slide.Text.Data));
					}

					message.Content = multipart.ToString();
				}

				var mmsPartText = new MmsTextParts();
				mmsPartText.MmsSmilText = message.Content;
				// MmsFilePathText is the temp-folder path of the final file, either the .3gp or
				// the GIF chosen above, and it is the source of the copy below.
				mmsPartText.MmsFilePathText = Path.Combine(TmpImageRepo, Path.GetFileName(videofileName));
				mmsPartText.MmsAveaText = aveaText;

				// The copy goes to SMSCenter3/UserPanel/temp/<userId>/MMSFiles/<folder> on the
				// drive root of Context.Paths.System. File.Copy without overwrite throws
				// IOException if a file of that name already exists there.
				var root = System.IO.Path.GetPathRoot(Context.Paths.System);
				// This path also ends with a separator because the copy target is formed by
				// concatenation.
				var destImageRepo = System.IO.Path.Combine(root, "SMSCenter3", "UserPanel", "temp", userId.ToString(), "MMSFiles", MsgId) + Path.DirectorySeparatorChar;
				if (!Directory.Exists(destImageRepo)) { Directory.CreateDirectory(destImageRepo); }
				System.IO.File.Copy(mmsPartText.MmsFilePathText, destImageRepo + Path.GetFileName(videofileName));

				// MmsFilePath is a relative path whose tail matches the copy destination below
				// UserPanel, e.g. "../../temp/5/MMSFiles/<folder>/5<date>.3gp" for user 5.
				message.Headers.Add("MmsFilePath", "../../temp/" + userId.ToString() + "/MMSFiles/" + MsgId + "/" + Path.GetFileName(videofileName));
			}

			return message;
		}
		/// <summary>
		/// Returns a video's length in milliseconds. It runs ffmpeg with only -i on the file and
		/// reads the Duration line that ffmpeg prints to standard error. The executable path comes
		/// from the FfmpegPath app setting, with a fixed fallback. If ffmpeg cannot start or the
		/// output cannot be read, the exception is swallowed and 121 is returned.
		/// </summary>
		private int VideoSuresi(string VideoAdi)
		{
			var FFMPEG_EXE_SERVER_PATH = System.Configuration.ConfigurationManager.AppSettings["FfmpegPath"] ?? "C:\\Program Files\\FFMPEG\\ffmpeg";
			DirectoryInfo ffmpegdirectory = new DirectoryInfo(Path.GetDirectoryName(FFMPEG_EXE_SERVER_PATH));
			System.Diagnostics.ProcessStartInfo ffmpegProcessInfo = new System.Diagnostics.ProcessStartInfo();
			ffmpegProcessInfo.FileName = FFMPEG_EXE_SERVER_PATH;
			ffmpegProcessInfo.Arguments = string.Format("-i \"" + VideoAdi + "\"");//file name
			ffmpegProcessInfo.WorkingDirectory = ffmpegdirectory.FullName;
			ffmpegProcessInfo.CreateNoWindow = true;
			ffmpegProcessInfo.UseShellExecute = false;
			ffmpegProcessInfo.RedirectStandardOutput = true;
			ffmpegProcessInfo.RedirectStandardInput = true;
			ffmpegProcessInfo.RedirectStandardError = true;
			double videoDuration = 121;
			using (System.Diagnostics.Process ffmpegProcess = new System.Diagnostics.Process())
			{
				ffmpegProcess.StartInfo = ffmpegProcessInfo;
				try
				{
					ffmpegProcess.Start();
					StreamReader output = ffmpegProcess.StandardOutput;
					StreamWriter input = ffmpegProcess.StandardInput;
					StreamReader error = ffmpegProcess.StandardError;
					// Standard output is drained asynchronously while standard error is read to
					// its end, so neither redirected pipe is left unread while ffmpeg runs.
					var outPut = output.ReadToEndAsync();
					var outPutErr = error.ReadToEnd();
					ffmpegProcess.WaitForExit();
					ffmpegProcess.Close();
					ffmpegProcess.Dispose();
					// Splitting on "Duration: 00:00" and ", start:" leaves the seconds as a piece
					// that starts with ':'. For example, "Duration: 00:00:12.34, start: 0.000"
					// gives ":12.34", whose second ':' field "12.34" becomes 12340. A video of a
					// minute or more does not contain "Duration: 00:00", so the initial value
					// stays.
					foreach (string durationLine in outPutErr.Split(new string[] { "Duration: 00:00", ", start:" }, StringSplitOptions.RemoveEmptyEntries))
					{
						if (durationLine.StartsWith(":"))
						{
							videoDuration = Convert.ToDouble(durationLine.Split(':')[1]) * Convert.ToDouble(1000);
						}
					}
				}
				catch
				{

				}
			}
			return Convert.ToInt32(videoDuration);
		}
		/// <summary>
		/// Turns image attachments already written to imageFolder into one .3gp video through four
		/// ffmpeg stages: a still-image clip per attachment via ConvertImageSlideToVideoFile, a
		/// stream-copy concat into &lt;userId&gt;&lt;date&gt;_tmp.mpg, a copy into
		/// &lt;userId&gt;&lt;date&gt;.mpg, and a transcode into &lt;userId&gt;&lt;date&gt;.3gp. The
		/// returned path has no quotes, e.g. F5&lt;dd-MM-yyyy-hh-mm-ss&gt;.3gp for folder F and
		/// user 5.
		/// </summary>
		private string CreateVideo(List<ZenneNia.API.MimeAttachment> mmsImageFiles, string imageFolder, int userId)
		{
			var FFMPEG_EXE_PATH = System.Configuration.ConfigurationManager.AppSettings["FfmpegPath"] ?? "C:\\Program Files\\FFMPEG\\ffmpeg";
			string OUTPUT_FILE = "";
			// hh is the 12-hour clock and there is no AM/PM marker, so the timestamp alone does
			// not tell morning from afternoon.
			string dateString = System.DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss");
			string FILENAME = "";
			string localPath = imageFolder;
			System.Diagnostics.ProcessStartInfo createMMSProcessInfo = new System.Diagnostics.ProcessStartInfo();
			System.Text.StringBuilder command = new StringBuilder();
			createMMSProcessInfo.UseShellExecute = false;
			createMMSProcessInfo.CreateNoWindow = false;
			createMMSProcessInfo.FileName = FFMPEG_EXE_PATH;
			try
			{
				foreach (ZenneNia.API.MimeAttachment mimeAttachment in mmsImageFiles)
				{
					// The same ProcessStartInfo is handed to ConvertImageSlideToVideoFile, which
					// overwrites its Arguments and turns on redirection and CreateNoWindow. After
					// this loop its settings are those of the last call. An empty list makes no
					// calls.
					ConvertImageSlideToVideoFile(mimeAttachment.Filename, mimeAttachment.Duration.ToString(), createMMSProcessInfo, imageFolder);
				}
				// The temp concat output path is wrapped in quotes for the command line, and '/'
				// is replaced with the platform separator.
				var tmpinput = "\"" + localPath + userId.ToString() + dateString + "_tmp.mpg\"";
				tmpinput = tmpinput.Replace('/', Path.DirectorySeparatorChar);

				createMMSProcessInfo.RedirectStandardOutput = true;
				createMMSProcessInfo.RedirectStandardInput = true;
				createMMSProcessInfo.RedirectStandardError = true;
				command.Remove(0, command.Length);
				command.Append("-i");
				int i = 0;
				foreach (ZenneNia.API.MimeAttachment mimeAttachment in mmsImageFiles)
				{
					// Each clip path is rebuilt from the attachment name without its last
					// extension, matching the .mpg name that ConvertImageSlideToVideoFile writes.
					// Files a.jpg and b.png give -i "concat:Fa.mpg|Fb.mpg", where F is imageFolder
					// with its trailing separator.
					string imageName = mimeAttachment.Filename.Substring(0, mimeAttachment.Filename.LastIndexOf('.'));
					string file = localPath + imageName + ".mpg";
					if (!string.IsNullOrEmpty(file))
					{

						if (i == 0)
						{
							command.Append(" \"concat:" + file.Replace('/', Path.DirectorySeparatorChar));
							i++;
						}
						else
							command.Append("|" + file.Replace('/', Path.DirectorySeparatorChar));
					}

				}
				// -c copy joins the clip streams into MPEG format without re-encoding them.
				command.Append("\" -f mpeg -c copy");
				command.Append(' ' + tmpinput);



				createMMSProcessInfo.Arguments = command.ToString();
				createMMSProcessInfo.CreateNoWindow = false;
				// One Process object is started three times in a row with new arguments. Each
				// run's standard error is read to its end, and that read returns only once the run
				// closes the stream, which keeps the stages in order. Any exception in these runs
				// is swallowed after the process is closed, and the .3gp path is still returned.
				using (System.Diagnostics.Process createTempVideos = new System.Diagnostics.Process())
				{
					createTempVideos.StartInfo = createMMSProcessInfo;
					try
					{
						createTempVideos.Start();
						StreamReader output = createTempVideos.StandardOutput;
						StreamWriter input = createTempVideos.StandardInput;
						StreamReader error = createTempVideos.StandardError;
						var outPutErr = error.ReadToEnd();



						// Second stage: reads the concat result and writes <userId><date>.mpg with
						// the video stream copied, where -y overwrites any earlier file.
						FILENAME = "\"" + localPath + userId.ToString() + dateString + ".mpg\"";
						FILENAME = FILENAME.Replace('/', Path.DirectorySeparatorChar);
						createMMSProcessInfo.FileName = FFMPEG_EXE_PATH;
						command.Remove(0, command.Length);
						command.Append(" -i " + tmpinput);
						command.Append(" -vcodec");
						command.Append(" copy");
						command.Append(" -y " + FILENAME.Replace('/', Path.DirectorySeparatorChar));
						createMMSProcessInfo.Arguments = command.ToString();
						createTempVideos.StartInfo = createMMSProcessInfo;
						createTempVideos.Start();
						outPutErr = createTempVideos.StandardError.ReadToEnd();




						// Third stage: transcodes the .mpg into the 3gp container with H.263 video
						// at QCIF size and AMR-NB audio sampled at 8000 Hz, using the rate and
						// bitrate values given in the arguments.
						OUTPUT_FILE = "\"" + localPath + userId.ToString() + dateString + ".3gp\"";

						command.Remove(0, command.Length);
						createMMSProcessInfo.FileName = FFMPEG_EXE_PATH;
						command.Append(" -y");
						command.Append(" -i " + FILENAME.Replace('/', Path.DirectorySeparatorChar));
						command.Append(" -f 3gp");
						command.Append(" -vcodec h263");
						command.Append(" -s qcif");
						command.Append(" -r 29.97");
						command.Append(" -b:v 90k");
						command.Append(" -acodec libopencore_amrnb");
						command.Append(" -ac 20");
						command.Append(" -ar 8000");
						command.Append(" -ab 12k");
						command.Append(" " + OUTPUT_FILE.Replace('/', Path.DirectorySeparatorChar));
						createMMSProcessInfo.Arguments = command.ToString();
						createTempVideos.StartInfo = createMMSProcessInfo;
						createTempVideos.Start();
						outPutErr = createTempVideos.StandardError.ReadToEnd();

						createTempVideos.Close();
						createTempVideos.Dispose();
					}
					catch
					{
						createTempVideos.Close();
						createTempVideos.Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return localPath + userId.ToString() + dateString + ".3gp";
		}

		/// <summary>
		/// Runs ffmpeg to convert the given .3gp file into the path you get by replacing ".3gp"
		/// with ".mp4", letting ffmpeg choose the format from that extension, and returns that
		/// path. Every ".3gp" in the path is replaced, not only the extension. Errors from the run
		/// are swallowed, so the returned file may not exist.
		/// </summary>
		private string ConvertToMp4(string _3gpFilePath)
		{
			var FFMPEG_EXE_PATH = System.Configuration.ConfigurationManager.AppSettings["FfmpegPath"] ?? "C:\\Program Files\\FFMPEG\\ffmpeg";
			System.Diagnostics.ProcessStartInfo createMMSProcessInfo = new System.Diagnostics.ProcessStartInfo();
			System.Text.StringBuilder command = new StringBuilder();
			createMMSProcessInfo.UseShellExecute = false;
			createMMSProcessInfo.CreateNoWindow = true;
			createMMSProcessInfo.FileName = FFMPEG_EXE_PATH;
			try
			{
				createMMSProcessInfo.RedirectStandardOutput = true;
				createMMSProcessInfo.RedirectStandardInput = true;
				createMMSProcessInfo.RedirectStandardError = true;
				command.Remove(0, command.Length);
				command.Append("-i \"" + _3gpFilePath + "\" \"" + _3gpFilePath.Replace(".3gp", ".mp4") + "\"");


				createMMSProcessInfo.Arguments = command.ToString();
				createMMSProcessInfo.CreateNoWindow = true;
				using (System.Diagnostics.Process createTempVideos = new System.Diagnostics.Process())
				{
					createTempVideos.StartInfo = createMMSProcessInfo;
					try
					{
						createTempVideos.Start();
						StreamReader output = createTempVideos.StandardOutput;
						StreamWriter input = createTempVideos.StandardInput;
						StreamReader error = createTempVideos.StandardError;
						var outPutErr = error.ReadToEnd();

						createTempVideos.Close();
						createTempVideos.Dispose();
					}
					catch
					{
						createTempVideos.Close();
						createTempVideos.Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return _3gpFilePath.Replace(".3gp", ".mp4");
		}

		/// <summary>
		/// Turns one image in imageFolder into an MPEG clip lasting ResimSuresi seconds, named like
		/// the image but with extension .mpg, and returns that path in quotes. Only jpg, jpeg, bmp,
		/// png and gif, in any case, are handled; any other extension returns null without running
		/// ffmpeg. The caller's ProcessStartInfo is reused, so its Arguments and redirection
		/// settings stay changed afterwards.
		/// </summary>
		private string ConvertImageSlideToVideoFile(string ResimAdi, string ResimSuresi, System.Diagnostics.ProcessStartInfo createMMSProcessInfo, string imageFolder)
		{
			string FIRST_FRAME_NAME = string.Empty;
			string SECOND_FRAME_NAME = string.Empty;
			string OUTPUT_FILE = string.Empty;
			string INPUT_FILE = string.Empty;
			System.Text.StringBuilder command = new StringBuilder();
			string ImageFullName = ResimAdi;
			// The base name and extension are split at the last '.', so "my.photo.JPG" gives base
			// "my.photo" and type "jpg". A name without any '.' throws here. The source path is
			// then rebuilt with the lowercased extension.
			string ImageName = ImageFullName.Substring(0, ImageFullName.LastIndexOf('.'));
			string ImageType = ImageFullName.Substring(ImageFullName.LastIndexOf('.') + 1).ToLower();
			switch (ImageType)
			{
				case "jpg":
				case "jpeg":
				case "bmp":
				case "png":
				case "gif":

					string sourceFile = imageFolder + ImageName + "." + ImageType;
					FIRST_FRAME_NAME = imageFolder + ImageName + "_0." + ImageType;
					SECOND_FRAME_NAME = imageFolder + ImageName + "_1." + ImageType;
					// The two copies, named _0 and _1, give ffmpeg's image2 input a two-frame
					// numbered sequence that matches the _%01d pattern below. Both copies are
					// deleted after a run that throws no exception.
					System.IO.File.Copy(sourceFile, FIRST_FRAME_NAME, true);
					System.IO.File.Copy(sourceFile, SECOND_FRAME_NAME, true);

					// Both paths are quoted for the command line, so a folder path with spaces
					// stays a single argument.
					OUTPUT_FILE = "\"" + imageFolder + ImageName + ".mpg\"";
					INPUT_FILE = "\"" + imageFolder + ImageName + "_%01d." + ImageType + "\"";
					break;
				default:
					return null;
			}

			// The input is read at the -r 0.001 rate and the output written at 25 frames per
			// second, and -vframes caps the clip at 25 × ResimSuresi frames, so 3 seconds gives 75
			// frames. GIF input is forced to the gif decoder. ResimSuresi must be an integer
			// string, or Convert.ToInt32 throws.
			command.Append(" -r 0.001");
			command.Append(ImageType == "gif" ? " -f image2 -c:v gif" : " -f image2");
			command.Append(" -i " + INPUT_FILE);
			command.Append(" -qscale 2");
			command.Append(" -g 1000");
			command.Append(" -r 25");
			command.Append(" -vframes " + (25 * System.Convert.ToInt32(ResimSuresi)).ToString());
			command.Append(" -y " + OUTPUT_FILE);

			createMMSProcessInfo.Arguments = command.ToString();
			createMMSProcessInfo.CreateNoWindow = true;
			createMMSProcessInfo.UseShellExecute = false;
			createMMSProcessInfo.RedirectStandardOutput = true;
			createMMSProcessInfo.RedirectStandardInput = true;
			createMMSProcessInfo.RedirectStandardError = true;

			using (System.Diagnostics.Process ffmpegProcess = new System.Diagnostics.Process())
			{
				ffmpegProcess.StartInfo = createMMSProcessInfo;
				try
				{
					ffmpegProcess.Start();
					StreamReader output = ffmpegProcess.StandardOutput;
					StreamWriter input = ffmpegProcess.StandardInput;
					StreamReader error = ffmpegProcess.StandardError;
					var outPut = output.ReadToEndAsync();
					var outPutErr = error.ReadToEnd();
					ffmpegProcess.WaitForExit();
					ffmpegProcess.Close();
					ffmpegProcess.Dispose();
					foreach (string durationLine in outPutErr.Split(new string[] { "Duration: 00:00", ", start:" }, StringSplitOptions.RemoveEmptyEntries))
					{
						if (durationLine.StartsWith(":"))
						{
							durationLine.Split(':');
						}
					}
					command.Remove(0, command.Length);
					System.IO.File.Delete(imageFolder + ImageName + "_0." + ImageType);
					System.IO.File.Delete(imageFolder + ImageName + "_1." + ImageType);
				}
				catch
				{
					ffmpegProcess.Close();
					ffmpegProcess.Dispose();
				}
			}
			return OUTPUT_FILE;
		}

		/// <summary>
		/// Geriye belirtilen <paramref name="nodeGetMessageStatus"/> noduna karşılık gelen mesaj durumunu döndürür.
		/// </summary>
		/// <param name="nodeGetMessageStatus">
		/// Durum öğrenilmesi istenen <see cref="XmlNode"/>
		/// </param>
		/// <param name="userId">
		/// Sistemdeki kullanıcının kimliğidir.
		/// </param>
		/// <returns>
		/// Mesaj durumu <see cref="XmlDocument"/> olarak döndürür.
		/// </returns>
		protected XmlDocument XmlGetDetailedMessageStatus(XmlNode nodeGetMessageStatus, int userId)
		{
			// Reads one numeric msgId, which is required and parsed with int.Parse, and an
			// optional pageId that defaults to 1. It then writes the message's header fields and
			// one <rcpStatus> for each detailed recipient status on that page. The message type
			// appears as its description from Context.Gateway.MessageTypes, and each status as its
			// group name from MessageProvider rather than the raw id.
			int messageId = int.Parse(GetXmlNode(nodeGetMessageStatus, "msgId", true).InnerText);
			var nodePageId = GetXmlNode(nodeGetMessageStatus, "pageId", false);
			var pageId = nodePageId == null ? 1 : int.Parse(nodePageId.InnerText);

			var status = GetDetailedMessageStatuses(messageId, userId, pageId);

			XmlDocument xmlDocumentStatuses = GetResponsePacket();
			var nodeStatus = xmlDocumentStatuses.CreateElement("msgStatus");

			var nodeMessageId = xmlDocumentStatuses.CreateElement("messageId");
			nodeMessageId.InnerText = status.MessageId.ToString();
			nodeStatus.AppendChild(nodeMessageId);

			var nodeMessageType = xmlDocumentStatuses.CreateElement("messageType");
			nodeMessageType.InnerText = Context.Gateway.MessageTypes.GetMessageTypeById(status.MessageType).Description;
			nodeStatus.AppendChild(nodeMessageType);

			var nodeFromName = xmlDocumentStatuses.CreateElement("fromName");
			nodeFromName.InnerText = status.FromName;
			nodeStatus.AppendChild(nodeFromName);

			var nodeCreateDate = xmlDocumentStatuses.CreateElement("createDate");
			nodeCreateDate.InnerText = status.CreateDate.ToString("yyyy-MM-dd HH:mm:ss");
			nodeStatus.AppendChild(nodeCreateDate);

			var nodeSendDate = xmlDocumentStatuses.CreateElement("sendDate");
			nodeSendDate.InnerText = status.SendDate.ToString("yyyy-MM-dd HH:mm:ss");
			nodeStatus.AppendChild(nodeSendDate);

			var nodeIsPersonalized = xmlDocumentStatuses.CreateElement("isPersonalized");
			// bool.ToString is used, so the element holds "True" or "False".
			nodeIsPersonalized.InnerText = status.IsPersonalized.ToString();
			nodeStatus.AppendChild(nodeIsPersonalized);

			var nodeStatusList = xmlDocumentStatuses.CreateElement("statusList");
			nodeStatus.AppendChild(nodeStatusList);

			foreach (RecipientDetailedStatus messageStatus in status.DetailedRecipientStatus)
			{
				var nodeRcpStatus = xmlDocumentStatuses.CreateElement("rcpStatus");

				var nodeOrderId = xmlDocumentStatuses.CreateElement("orderId");
				nodeOrderId.InnerText = messageStatus.OrderId.ToString();
				nodeRcpStatus.AppendChild(nodeOrderId);

				var nodeAddress = xmlDocumentStatuses.CreateElement("address");
				nodeAddress.InnerText = messageStatus.Address;
				nodeRcpStatus.AppendChild(nodeAddress);

				var nodeFriendlyName = xmlDocumentStatuses.CreateElement("friendlyName");
				nodeFriendlyName.InnerText = messageStatus.FriendlyName;
				nodeRcpStatus.AppendChild(nodeFriendlyName);

				var nodeAmount = xmlDocumentStatuses.CreateElement("amount");
				// The amount has two decimals in the server's current culture, so 1.5 becomes
				// "1.50", or "1,50" where a comma is the decimal separator.
				nodeAmount.InnerText = string.Format("{0:0.00}", messageStatus.Amount);
				nodeRcpStatus.AppendChild(nodeAmount);

				var nodeStatusName = xmlDocumentStatuses.CreateElement("status");
				nodeStatusName.InnerText = MessageProvider.GetRecipientStatusGroupName(messageStatus.StatusId);
				nodeRcpStatus.AppendChild(nodeStatusName);

				var nodeStatusDate = xmlDocumentStatuses.CreateElement("statusDate");
				nodeStatusDate.InnerText = messageStatus.StatusDate.ToString("yyyy-MM-dd HH:mm:ss");
				nodeRcpStatus.AppendChild(nodeStatusDate);

				var nodePartId = xmlDocumentStatuses.CreateElement("partId");
				nodePartId.InnerText = messageStatus.PartId.ToString();
				nodeRcpStatus.AppendChild(nodePartId);

				var nodePartCount = xmlDocumentStatuses.CreateElement("partCount");
				nodePartCount.InnerText = messageStatus.PartCount.ToString();
				nodeRcpStatus.AppendChild(nodePartCount);

				var nodePartText = xmlDocumentStatuses.CreateElement("partText");
				nodePartText.InnerText = messageStatus.PartText;
				nodeRcpStatus.AppendChild(nodePartText);

				nodeStatusList.AppendChild(nodeRcpStatus);
			}

			xmlDocumentStatuses.DocumentElement.AppendChild(nodeStatus);
			return xmlDocumentStatuses;
		}

		/// <summary>
		/// Geriye belirtilen <paramref name="nodeGetMessage"/> noduna karşılık gelen mesajları döndürür.
		/// </summary>
		/// <param name="nodeGetMessage">
		/// Durum öğrenilmesi istenen <see cref="XmlNode"/>
		/// </param>
		/// <param name="userId">
		/// Sistemdeki kullanıcının kimliğidir.
		/// </param>
		/// <returns>
		/// Mesajlar <see cref="XmlDocument"/> olarak döndürür.
		/// </returns>
		protected XmlDocument XmlGetOptOutMessage(XmlNode nodeGetMessage, int userId)
		{
			IEnumerable<IncomingMessage> incomingMessages;

			// Same query modes and element layout as XmlGetMessage, but reads through the
			// GetOptOutMessages overloads and wraps the list in <getOptOutMessage>.
			if (nodeGetMessage.Attributes["from"] != null && nodeGetMessage.Attributes["to"] != null)
			{
				var fromDate = DateTime.Parse(nodeGetMessage.Attributes["from"].InnerText);
				var toDate = DateTime.Parse(nodeGetMessage.Attributes["to"].InnerText);
				incomingMessages = GetOptOutMessages(fromDate, toDate, userId);
			}
			else if (nodeGetMessage.Attributes["from"] != null)
			{
				var fromDate = DateTime.Parse(nodeGetMessage.Attributes["from"].InnerText);
				incomingMessages = GetOptOutMessages(fromDate, null, userId);
			}
			else
			{
				int count = 1;
				if (nodeGetMessage.Attributes["count"] != null)
				{
					count = int.Parse(nodeGetMessage.Attributes["count"].InnerText);
				}

				incomingMessages = GetOptOutMessages(count, userId);
			}

			XmlDocument xmlDocumentIncomingMessages = GetResponsePacket();
			var nodeMessages = xmlDocumentIncomingMessages.CreateElement("getOptOutMessage");

			foreach (IncomingMessage incomingMessage in incomingMessages)
			{
				var nodeMessage = xmlDocumentIncomingMessages.CreateElement("message");

				var nodeId = xmlDocumentIncomingMessages.CreateElement("id");
				nodeId.InnerText = incomingMessage.MessageId.ToString();
				nodeMessage.AppendChild(nodeId);
				var nodeSenderId = xmlDocumentIncomingMessages.CreateElement("from");
				nodeSenderId.InnerText = incomingMessage.SenderId;
				nodeMessage.AppendChild(nodeSenderId);
				var nodeRecipientAddress = xmlDocumentIncomingMessages.CreateElement("to");
				nodeRecipientAddress.InnerText = incomingMessage.Recipients[0].Address;
				nodeMessage.AppendChild(nodeRecipientAddress);
				var nodeChannel = xmlDocumentIncomingMessages.CreateElement("channel");
				nodeChannel.InnerText = incomingMessage.Channel;
				nodeMessage.AppendChild(nodeChannel);
				var nodeDate = xmlDocumentIncomingMessages.CreateElement("date");
				nodeDate.InnerText = (incomingMessage.SendDate != DateTime.MinValue ? incomingMessage.SendDate : DateTime.UtcNow).ToString("yyyy-MM-dd HH:mm:ss");
				nodeMessage.AppendChild(nodeDate);
				var nodeType = xmlDocumentIncomingMessages.CreateElement("type");
				nodeType.InnerText = incomingMessage.MessageType;
				nodeMessage.AppendChild(nodeType);

				var nodeSubject = xmlDocumentIncomingMessages.CreateElement("subject");
				nodeSubject.InnerText = incomingMessage.Subject;
				nodeMessage.AppendChild(nodeSubject);

				var nodeContent = xmlDocumentIncomingMessages.CreateElement("content");
				nodeContent.InnerText = incomingMessage.Content;
				nodeMessage.AppendChild(nodeContent);

				nodeMessages.AppendChild(nodeMessage);
			}
			xmlDocumentIncomingMessages.DocumentElement.AppendChild(nodeMessages);

			return xmlDocumentIncomingMessages;
		}

		/// <summary>
		/// Sonraki mesajları okunur hale getirir.
		/// </summary>
		/// <param name="nodeMoveNextMessage">
		/// <see cref="XmlNode"/>
		/// </param>
		/// <param name="userId">
		/// Sistemdeki kullanıcının kimliğidir.
		/// </param>
		/// <returns>
		/// Standart 'xml' sonucu döndürür.
		/// </returns>
		protected XmlDocument XmlMoveOptOutNextMessage(XmlNode nodeMoveNextMessage, int userId)
		{
			// Opt-out counterpart of XmlMoveNextMessage: the count, 1 by default, goes to
			// MarkOptOutMessagesAsRead, and the reply is an empty <moveOptOutNextMessage/>.
			int count = 1;
			if (nodeMoveNextMessage.Attributes["count"] != null)
			{
				count = int.Parse(nodeMoveNextMessage.Attributes["count"].InnerText);
			}

			MarkOptOutMessagesAsRead(count, userId);

			XmlDocument xmlDocumentIncomingMessages = GetResponsePacket();
			XmlElement nodeMessages = xmlDocumentIncomingMessages.CreateElement("moveOptOutNextMessage");
			xmlDocumentIncomingMessages.DocumentElement.AppendChild(nodeMessages);

			return xmlDocumentIncomingMessages;
		}

		/// <summary>
		/// ProcessMessage xml mesajı işlendiği bölüm
		/// </summary>
		protected XmlDocument XmlProcessMessages(XmlNode nodeSendMessage, int userId, string clientIp)
		{
			// Every <message> child is converted by XmlProcessJob before SoapProcessJob is called,
			// so a parse error in any message rejects the whole batch. With no children, an empty
			// list is passed on. The reply lists each result's MessageId as the text of a
			// <message> element under <processMessage>, in result order.
			var messageList = new List<SMSCenterWebService.API.ProcessMessage>();
			foreach (XmlNode itemMessage in  nodeSendMessage.SelectNodes("message"))
				messageList.Add(XmlProcessJob(itemMessage, userId, clientIp));

			var results = SoapProcessJob(messageList, userId, clientIp);
			var xmlDocumentResponse = GetResponsePacket();
			var nodeProcessMessage = xmlDocumentResponse.CreateElement("processMessage");
			foreach (var result in results)
			{
				var nodeMessage = xmlDocumentResponse.CreateElement("message");
				nodeMessage.InnerText = result.MessageId.ToString();
				nodeProcessMessage.AppendChild(nodeMessage);
			}
			xmlDocumentResponse.DocumentElement.AppendChild(nodeProcessMessage);
		return xmlDocumentResponse;
			
		}

		/// <summary>
		/// Builds a ProcessMessage from one &lt;message&gt; node. A bad value becomes an
		/// XmlNodeValue APIException that names the field. An absent required node (type, senderid,
		/// content, or address or content inside a customized recipient) raises XmlNodeMissing from
		/// GetXmlNode instead.
		/// </summary>
		public SMSCenterWebService.API.ProcessMessage XmlProcessJob(XmlNode nodeProcessMessage, int userId, string clientIp)
		{
			var message = new SMSCenterWebService.API.ProcessMessage();

			//Gelen mesajın typesi smsMmsType tipi olarak alındı
			var messageType = GetXmlNode(nodeProcessMessage, "type", true).InnerText.ToLower().Trim();
			// Ten type names are accepted, a different list from XmlGetSendMessage: wappush and
			// personalizedsms are rejected here, while tckimlikturkcesms, verginounicodesms and
			// verginoturkcesms are added. Each name maps to the EProcessMessageType of the same
			// meaning.
			List<string> validMessageType = new List<string> { "sms", "unicodesms", "mms", "tckimliksms", "tckimlikunicodesms", "tckimlikturkcesms", "verginosms", "verginounicodesms", "verginoturkcesms", "turkcesms" };
			if (!validMessageType.Contains(messageType))
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message type value not valid message type"));

			message.MessageType = messageType.ToLower().Equals("sms") ? ProcessMesage.EProcessMessageType.SMS :
				(messageType.Equals("unicodesms") ? ProcessMesage.EProcessMessageType.UNICODE_SMS :
				(messageType.Equals("turkcesms") ? ProcessMesage.EProcessMessageType.TURKCE_SMS :
				(messageType.Equals("tckimliksms") ? ProcessMesage.EProcessMessageType.TCKIMLIK_SMS :
				(messageType.Equals("tckimlikunicodesms") ? ProcessMesage.EProcessMessageType.TCKIMLIK_UNICODE_SMS :
				(messageType.Equals("tckimlikturkcesms") ? ProcessMesage.EProcessMessageType.TCKIMLIK_TURKCE_SMS :
				(messageType.Equals("verginosms") ? ProcessMesage.EProcessMessageType.VERGINO_SMS :
				(messageType.Equals("verginounicodesms") ? ProcessMesage.EProcessMessageType.VERGINO_UNICODE_SMS :
				(messageType.Equals("verginoturkcesms") ? ProcessMesage.EProcessMessageType.VERGINO_TURKCE_SMS :
				(messageType.Equals("mms") ? ProcessMesage.EProcessMessageType.MMS : ProcessMesage.EProcessMessageType.SMS)))))))));
			//Gelen mesajin senderId
			var nodeSenderId = GetXmlNode(nodeProcessMessage, "senderid", true);
			message.SenderId = nodeSenderId.InnerText;
			//Gelen mesajın iys durumunu alma

			var nodeIysStatus = GetXmlNode(nodeProcessMessage, "iysStatus", false);
			try
			{
				// An absent or empty iysStatus means WhiteList. Otherwise Enum.Parse matches names
				// case-sensitively and also accepts numeric text, so "whitelist" fails while
				// "WhiteList" works. Any failure becomes XmlNodeValue.
				message.IysStatus = nodeIysStatus == null || string.IsNullOrEmpty(nodeIysStatus.InnerText) ? ProcessMesage.EIysStatus.WhiteList : (ProcessMesage.EIysStatus)Enum.Parse(typeof(ProcessMesage.EIysStatus), nodeIysStatus.InnerText);
			}
			catch
			{
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message iysStatus value not valid message type"));
			}
			//Gelen mesajın kvkk durumunu alma
			var nodeKVKKStatus = GetXmlNode(nodeProcessMessage, "kvkkStatus", false);
			try
			{
				// Same rules as iysStatus, applied to KVKKStatus.
				message.KVKKStatus = nodeKVKKStatus == null || string.IsNullOrEmpty(nodeKVKKStatus.InnerText) ? ProcessMesage.EKVKKStatus.WhiteList : (ProcessMesage.EKVKKStatus)Enum.Parse(typeof(ProcessMesage.EKVKKStatus), nodeKVKKStatus.InnerText);
			}
			catch
			{
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message kvkkStatus value not valid message type"));
			}
			//Gelen mesajın subject kontrolu
			var nodeSubject = GetXmlNode(nodeProcessMessage, "subject", false);
			message.Subject = nodeSubject != null ? nodeSubject.InnerText : "";
			//Mesaj tipi mms ise içerik mms olarak işlenir, değilse metin olarak alınır
			var nodeContent = GetXmlNode(nodeProcessMessage, "content", true);
			if (message.MessageType == ProcessMesage.EProcessMessageType.MMS)
			{
				// MMS content is fully processed here: GetProcessMessageMMSContent writes files,
				// runs ffmpeg and returns serialized text. Other types keep the element text as it
				// is, with no trimming and none of the SMS letter replacement that sendMessage
				// applies.
				message.Content =  GetProcessMessageMMSContent(nodeContent, userId, clientIp);
			}
			else
			{
				message.Content = nodeContent.InnerText;
			}

			//isPersonalized node'u
			var nodeIsPersonalized = GetXmlNode(nodeProcessMessage, "isPersonalized", false);
			try
			{
				// An absent or empty value means false. Otherwise bool.Parse accepts only true or
				// false, in any case, so "1" is rejected with XmlNodeValue.
				message.IsPersonalized = nodeIsPersonalized != null && !string.IsNullOrEmpty(nodeIsPersonalized.InnerText) && bool.Parse(nodeIsPersonalized.InnerText);
			}
			catch
			{
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message isPErsonalized value not valid boolean type"));
			}

			var nodeDiscardBulkAnnoySettings = GetXmlNode(nodeProcessMessage, "discardBulkAnnoySettings", false);
			try
			{
				message.DiscardBulkAnnoySettings = nodeDiscardBulkAnnoySettings != null && !string.IsNullOrEmpty(nodeDiscardBulkAnnoySettings.InnerText) && bool.Parse(nodeDiscardBulkAnnoySettings.InnerText);
			}
			catch
			{
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message _nodeDiscardBulkAnnoySettings value not valid boolean type"));
			}

			var nodeBulkAnnoyPeriod = GetXmlNode(nodeProcessMessage, "bulkAnnoyPeriod", false);
			try
			{
				// bulkAnnoyPeriod must fit a byte, 0 to 255. "300" overflows and "-1" fails, and
				// both are reported as XmlNodeValue. Absent or empty gives 0.
				message.BulkAnnoyPeriod = nodeBulkAnnoyPeriod != null && !string.IsNullOrEmpty(nodeBulkAnnoyPeriod.InnerText) ? byte.Parse(nodeBulkAnnoyPeriod.InnerText) : (byte)0;
			}
			catch
			{
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message _nodeBulkAnnoyPeriod value not valid byte type"));
			}
			//sendDate node'u
			DateTime sendDate = DateTime.UtcNow;
			var nodeSendDate = GetXmlNode(nodeProcessMessage, "sendDate", false);
			var nodeSendSeconds = GetXmlNode(nodeProcessMessage, "sendSecond", false);
			// sendDate wins over sendSecond, as in XmlGetSendMessage. Both nodes are looked up
			// first, but sendSecond is used only when sendDate is absent or empty.
			if (nodeSendDate != null && !string.IsNullOrEmpty(nodeSendDate.InnerText))
			{
				if (!DateTime.TryParse(nodeSendDate.InnerText, out sendDate))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/processMessage/message sendDate can't be converted to date");
			}
			else if (nodeSendSeconds != null && !string.IsNullOrEmpty(nodeSendSeconds.InnerText))
			{
				int sendSeconds;
				if (!int.TryParse(nodeSendSeconds.InnerText, out sendSeconds))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/processMessage/message sendSecond value is not an integer.");
				sendDate = sendDate.AddSeconds(sendSeconds);
			}
			message.SendDate = sendDate;
			//expireDate node'u
			long expireSecond = 86400;
			// Expiry is stored as an absolute ExpireDate. An expireDate is used as given, and
			// expireSecond is added to SendDate. With neither, the initial 86400 seconds are
			// added, which puts ExpireDate 24 hours after SendDate.
			var nodeExpireDate = GetXmlNode(nodeProcessMessage, "expireDate", false);
			var nodeExpireSecond = GetXmlNode(nodeProcessMessage, "expireSecond", false);
			if (nodeExpireDate != null && !string.IsNullOrEmpty(nodeExpireDate.InnerText))
			{
				if (!DateTime.TryParse(nodeExpireDate.InnerText, out DateTime expireDate))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/processMessage/message expireDate can't be converted to date");
				message.ExpireDate = expireDate;
			}
			else if (nodeExpireSecond != null && !string.IsNullOrEmpty(nodeExpireSecond.InnerText))
			{
				if (!long.TryParse(nodeExpireSecond.InnerText, out expireSecond))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/validityPeriod value not an integer.");
				message.ExpireDate = message.SendDate.AddSeconds(expireSecond);
			}
			else
			{
				message.ExpireDate = message.SendDate.AddSeconds(expireSecond);
			}

			//recipient node
			var nodeRecipientFromNumber = GetXmlNode(nodeProcessMessage, "recipientFromNumber", false);
			var nodeRecipientFromNumberCustomized = GetXmlNode(nodeProcessMessage, "recipientFromNumberCustomized", false);
			var nodeRecipientFromList = GetXmlNode(nodeProcessMessage, "recipientFromList", false);
			var nodeRecipientFromListRecipient = GetXmlNode(nodeProcessMessage, "recipientFromListRecipient", false);

			// Only one recipient source is used, chosen in this order: recipientFromNumber,
			// recipientFromNumberCustomized, recipientFromList, recipientFromListRecipient. The
			// first one with non-empty text wins and the rest are ignored. When none has text,
			// RecipientFromType and the recipient properties keep their defaults.
			if (nodeRecipientFromNumber != null && !string.IsNullOrEmpty(nodeRecipientFromNumber.InnerText))
			{
				message.RecipientFromType = ProcessMesage.ERecipientFromType.RecipientFromNumber;
				List<string> numbers = new List<string>();
				// Numbers are split on ';' only, unlike sendMessage, which also splits on ','.
				// "5551;5552" gives two numbers, while "5551,5552" gives one.
				numbers.AddRange(nodeRecipientFromNumber.InnerText.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries));
				message.RecipientFromNumber = numbers;
			}
			else if (nodeRecipientFromNumberCustomized != null && !string.IsNullOrEmpty(nodeRecipientFromNumberCustomized.InnerText))
			{
				message.RecipientFromType = ProcessMesage.ERecipientFromType.RecipientFromNumberCustomized;
				message.CustomizedRecipients = new CustomizedRecipientCollection();
				// Each customized recipient needs both an address child and a content child, and
				// one without them aborts the whole request with XmlNodeMissing. The non-empty
				// check above looks at the combined text of all children.
				foreach (XmlNode nodeRecipient in nodeRecipientFromNumberCustomized.SelectNodes("recipient"))
				{
					var customizedRecipient = new CustomizedRecipient();
					var nodeRecipientAddress = GetXmlNode(nodeRecipient, "address", true);
					var nodeRecipientContent = GetXmlNode(nodeRecipient, "content", true);
					customizedRecipient.Address = nodeRecipientAddress.InnerText;
					customizedRecipient.Content = nodeRecipientContent.InnerText;
					message.CustomizedRecipients.Add(customizedRecipient);
				};
			}
			else if (nodeRecipientFromList != null && !string.IsNullOrEmpty(nodeRecipientFromList.InnerText))
			{
				try
				{
					message.RecipientFromType = ProcessMesage.ERecipientFromType.RecipientFromList;
					message.RecipientFromList = new List<int>();
					// List ids are integers separated by ';'. One non-integer entry, as in
					// "12;ab", fails the whole list with XmlNodeValue.
					foreach (var item in nodeRecipientFromList.InnerText.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
					{
						message.RecipientFromList.Add(int.Parse(item));
					}
				}
				catch
				{
					throw new APIException(APIError.XmlNodeValue, "/packet/body/processMessage/message recipientFromList can't be converted to int");
				}
			}
			else if (nodeRecipientFromListRecipient != null && !string.IsNullOrEmpty(nodeRecipientFromListRecipient.InnerText))
			{
				try
				{
					message.RecipientFromType = ProcessMesage.ERecipientFromType.RecipientFromListRecipient;
					message.RecipientFromListRecipient = new List<int>();
					foreach (var item in nodeRecipientFromListRecipient.InnerText.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
					{
						message.RecipientFromListRecipient.Add(int.Parse(item));
					}
				}
				catch
				{
					throw new APIException(APIError.XmlNodeValue, "/packet/body/processMessage/message recipientFromListRecipient can't be converted to int");
				}
			}
			return message;
		}

		/// <summary>
		/// Builds MMS content for processMessage the same way XmlGetSendMMS does for sendMms. It
		/// decodes each &lt;mimepart&gt; into a per-request temp folder, picks the 3gp, video or
		/// slide-show branch from the last part's MIME type and SendAsVideo, and copies the chosen
		/// file under UserPanel/temp. It returns MmsTextParts.ToXml of the SMIL or multipart text,
		/// the temp file path and the second text form. Unlike XmlGetSendMMS, it sets no headers
		/// and returns text instead of filling a Message.
		/// </summary>
		private string GetProcessMessageMMSContent(XmlNode nodeContent, int userId, string clientIp)
		{
			DateTime dtime = DateTime.Now;
			string MsgId = dtime.Year.ToString() + dtime.Month.ToString() + dtime.Day.ToString() + dtime.Hour.ToString() + dtime.Minute.ToString() + dtime.Second.ToString() + dtime.Millisecond.ToString();
			var TmpImageRepo = System.IO.Path.Combine(Context.Paths.Tmp, userId.ToString(), "MMSFiles", MsgId) + Path.DirectorySeparatorChar;
			if (!Directory.Exists(TmpImageRepo)) { Directory.CreateDirectory(TmpImageRepo); }
			int videoDuration = 0;
			bool is3GpVideo = false;
			string videofileName = "";
			string smilText = "";
			string aveaText = "";

			XmlAttribute sendAsVideoAttr = nodeContent.Attributes["SendAsVideo"];
			// SendAsVideo is parsed before the mimeparts are checked, so an invalid value fails
			// even when the content is plain text.
			bool sendAsVideo = sendAsVideoAttr != null ? bool.Parse(sendAsVideoAttr.InnerText) : true;

			XmlNodeList nodeMimeParts = nodeContent.SelectNodes("mimepart");
			if (nodeMimeParts.Count == 0)
				return nodeContent.InnerText.Trim();
			else
			{
				List<ZenneNia.API.MimeAttachment> msgAttachments = new List<ZenneNia.API.MimeAttachment>();
				foreach (XmlNode nodeMimePart in nodeMimeParts)
				{
					var mimeAttachment = new MimeAttachment();
					XmlAttribute nodeMimePartFilename = nodeMimePart.Attributes["filename"];
					mimeAttachment.Filename = nodeMimePartFilename != null ? Path.GetFileName(nodeMimePartFilename.InnerText.Replace("\"", "")) : "";
					XmlAttribute nodeMimePartMimetype = nodeMimePart.Attributes["mimetype"];
					mimeAttachment.Mimetype = nodeMimePartMimetype != null ? nodeMimePartMimetype.InnerText : "";
					XmlAttribute nodeMimePartDuration = nodeMimePart.Attributes["duration"];
					mimeAttachment.Duration = nodeMimePartDuration != null ? int.Parse(nodeMimePartDuration.InnerText) : 0;

					mimeAttachment.Data = Encoding.UTF8.GetBytes(nodeMimePart.InnerText);
					msgAttachments.Add(mimeAttachment);
					var decodedBytes = Convert.FromBase64String(nodeMimePart.InnerText);
					System.IO.File.WriteAllBytes(System.IO.Path.Combine(TmpImageRepo, mimeAttachment.Filename), decodedBytes);
					videoDuration += mimeAttachment.Duration;
					// As in XmlGetSendMMS, only the last part decides is3GpVideo and
					// videofileName, while the durations of all parts are summed.
					is3GpVideo = mimeAttachment.Mimetype == "video/3gp" ? true : false;
					videofileName = mimeAttachment.Filename;
				}



				if (is3GpVideo)
				{
					var smildoc = new SmilDocument();
					smildoc.AddVideoSlide(TmpImageRepo + videofileName, VideoSuresi(TmpImageRepo + videofileName));
					smilText = smildoc.BuildSmilText();
					aveaText = smildoc.BuildAveaMMSText();

				}
				else if (sendAsVideo)
				{
					var smildoc = new SmilDocument();
					List<ZenneNia.API.MimeAttachment> mmsImageFile = new List<ZenneNia.API.MimeAttachment>();

					mmsImageFile.AddRange(msgAttachments.ToArray());
					videofileName = CreateVideo(mmsImageFile, TmpImageRepo, userId);

					smildoc.AddVideoSlide(videofileName, videoDuration * 1000);
					smilText = smildoc.BuildSmilText();
					aveaText = smildoc.BuildAveaMMSText();

				}
				else
				{
					List<ZenneNia.API.MimeAttachment> mmsImageFile = new List<ZenneNia.API.MimeAttachment>();

					mmsImageFile.AddRange(msgAttachments.ToArray());
					videofileName = CreateVideo(mmsImageFile, TmpImageRepo, userId);
					var doc = new GARMENIA.MMS.Smil.MmsDocument();
					var slideIndex = 0;
					foreach (ZenneNia.API.MimeAttachment mimeAttachment in mmsImageFile)
					{
						string filetype = Path.GetExtension(mimeAttachment.Filename);
						filetype = filetype.Substring(1).ToLower();
						videofileName = filetype == "gif" ? Path.Combine(TmpImageRepo, mimeAttachment.Filename) : videofileName;
						var image = new Bitmap(TmpImageRepo + mimeAttachment.Filename);
						Size size = image.Size;
						image.Dispose();

						var fileStream = System.IO.File.OpenRead(TmpImageRepo + mimeAttachment.Filename);
						byte[] buffer = new byte[fileStream.Length];
						fileStream.Read(buffer, 0, Convert.ToInt32(fileStream.Length));
						fileStream.Close();
						var imageData = new MediaData();
						imageData.Data = MMRules.ConvertImage(buffer, size, filetype);
						imageData.MimeType = "image/" + filetype;
						imageData.SlideIndex = slideIndex;
						slideIndex++;
						imageData.FileName += HttpUtility.UrlPathEncode(mimeAttachment.Filename);
						var doc_slide = new GARMENIA.MMS.Smil.MmsSlide();
						doc_slide.Duration = TimeSpan.FromSeconds(Convert.ToDouble(mimeAttachment.Duration));
						doc_slide.Height = 320;
						doc_slide.Image = imageData;
						doc_slide.LayoutTemplate = SlideLayoutTeamplate.Image;
						doc_slide.Width = size.Width;
						doc_slide.DataLength = buffer.Length;
						doc.Slides.Add(doc_slide);
					}

					var content = doc.ToSmil();
					aveaText = doc.ToAveaText();


					GARMENIA.MMS.Mime.Multipart multipart = new GARMENIA.MMS.Mime.Multipart("smilDoc");
					multipart.Parts.Add(new GARMENIA.MMS.Mime.ContentPart("application/smil; name=main.smil; charset=utf-8", "main.smil", ETransferEncodingTypes.EightBit, Encoding.UTF8.GetBytes(content)));
					foreach (GARMENIA.MMS.Smil.MmsSlide slide in doc.Slides)
					{
						if (slide.Image != null)
							multipart.Parts.Add(new GARMENIA.MMS.Mime.ContentPart(slide.Image.MimeType + "; name=" + slide.Image.FileName, slide.Image.FileName, ETransferEncodingTypes.Base64, slide.Image.Data));
						if (slide.Text != null)
							multipart.Parts.Add(new GARMENIA.MMS.Mime.ContentPart(slide.Text.MimeType + "; name=" + slide.Text.FileName, slide.Text.FileName, ETransferEncodingTypes.EightBit, slide.Text.Data));
					}

					smilText = multipart.ToString();
				}
				var mmsPartText = new MmsTextParts();
				mmsPartText.MmsSmilText = smilText;
				mmsPartText.MmsFilePathText = Path.Combine(TmpImageRepo, Path.GetFileName(videofileName));
				mmsPartText.MmsAveaText = aveaText;
				var root = System.IO.Path.GetPathRoot(Context.Paths.System);
				var destImageRepo = System.IO.Path.Combine(root, "SMSCenter3", "UserPanel", "temp", userId.ToString(), "MMSFiles", MsgId) + Path.DirectorySeparatorChar;
				if (!Directory.Exists(destImageRepo)) { Directory.CreateDirectory(destImageRepo); }
				System.IO.File.Copy(mmsPartText.MmsFilePathText, destImageRepo + Path.GetFileName(videofileName));
				// The serialized MmsTextParts becomes message.Content in XmlProcessJob. Its file
				// path points into the temp folder, not at the UserPanel copy.
				return MmsTextParts.ToXml(mmsPartText);
			}
			
		}
		/// <summary>
		/// Message'a ait durumları getirir
		/// </summary>
		protected XmlDocument XmlGetProcessMessageStatus(XmlNode nodeGetProcessMessageStatus, int userId)
		{
			// Collects job ids and pages first, then queries each job, then writes the reply, so
			// an invalid id rejects the request before any lookup. Each messageId must be "J"
			// followed by an int, so "J1234" is job 1234, and page defaults to 1. A repeated job
			// id makes Hashtable.Add throw, which the catch turns into XmlNodeValue, as it does a
			// bad page number.
			Hashtable pageByJobId = new Hashtable();
			List<MessageDetailedStatus> statuses;

			foreach (XmlNode nodeMessage in nodeGetProcessMessageStatus.SelectNodes("message"))
			{
				var nodeMessageId = GetXmlNode(nodeMessage, "messageId", true);
				var nodePage = GetXmlNode(nodeMessage, "page", false);
				string messageIdFull = nodeMessageId.InnerText;
				if (messageIdFull.StartsWith("J"))
				{
					try
					{
						// Substring(1) drops the J, so "J" alone or "Jx" fails int.Parse and is
						// reported together with the offending id.
						int jobId = int.Parse(messageIdFull.Substring(1));
						int pageIndex = nodePage == null ? 1 : int.Parse(nodePage.InnerText);
						pageByJobId.Add(jobId, pageIndex);
					}
					catch
					{
						throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/getprocessmessagestatus message value is not valid " + messageIdFull));
					}
				}
				else
				{
					throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/getprocessmessagestatus message value is not valid" + messageIdFull));
				}
			}

			statuses = new List<MessageDetailedStatus>();
			var totalRecipients = 0;
			// Hashtable enumeration order is not the request order, so jobs are queried and
			// reported in no fixed order. The running total of recipient rows is checked after
			// each job is counted. With jobs of 6000 and 5000 rows, the second brings the total to
			// 11000, so the loop stops before adding it, and any later jobs are left out too.
			foreach (DictionaryEntry jobPage in pageByJobId)
			{
				var detailedStatus = GetProcessDetailedMessageStatuses((int)jobPage.Key, (int)jobPage.Value, userId);
				if(detailedStatus != null && detailedStatus.DetailedRecipientStatus != null) {
					totalRecipients += detailedStatus != null ? detailedStatus.DetailedRecipientStatus.Count : 0;
					// Reference carries the requested "J" form of the job id into the reply, next
					// to the status's MessageId.
					detailedStatus.Reference = "J" + jobPage.Key.ToString();
				}
				
				if (totalRecipients >= 10000)
					break;
				// A null status is still added to the list, and it is skipped when the reply is
				// written.
				statuses.Add(detailedStatus);
			}
			XmlDocument xmlDocumentStatuses = GetResponsePacket();
			var nodeStatusList = xmlDocumentStatuses.CreateElement("getprocessmessagestatus");

			foreach (MessageDetailedStatus status in statuses)
			{
				if(status != null)
				{
					var nodeMessage = xmlDocumentStatuses.CreateElement("message");
					nodeStatusList.AppendChild(nodeMessage);
					var nodeReference = xmlDocumentStatuses.CreateElement("reference");
					nodeReference.InnerText = status.Reference;
					nodeMessage.AppendChild(nodeReference);
					var nodeMessageId = xmlDocumentStatuses.CreateElement("messageId");
					nodeMessageId.InnerText = status.MessageId.ToString();
					nodeMessage.AppendChild(nodeMessageId);

					var nodeMessageType = xmlDocumentStatuses.CreateElement("messageType");
					nodeMessageType.InnerText = Context.Gateway.MessageTypes.GetMessageTypeById(status.MessageType).Description;
					nodeMessage.AppendChild(nodeMessageType);

					var nodeFromName = xmlDocumentStatuses.CreateElement("fromName");
					nodeFromName.InnerText = status.FromName;
					nodeMessage.AppendChild(nodeFromName);

					var nodeCreateDate = xmlDocumentStatuses.CreateElement("createDate");
					nodeCreateDate.InnerText = status.CreateDate.ToString("yyyy-MM-dd HH:mm:ss");
					nodeMessage.AppendChild(nodeCreateDate);

					var nodeSendDate = xmlDocumentStatuses.CreateElement("sendDate");
					nodeSendDate.InnerText = status.SendDate.ToString("yyyy-MM-dd HH:mm:ss");
					nodeMessage.AppendChild(nodeSendDate);

					var nodeIsPersonalized = xmlDocumentStatuses.CreateElement("isPersonalized");
					nodeIsPersonalized.InnerText = status.IsPersonalized.ToString();
					nodeMessage.AppendChild(nodeIsPersonalized);

					var nodeIysStatus = xmlDocumentStatuses.CreateElement("iysStatus");
					// IysStatus and KVKKStatus print as enum names, such as WhiteList, which is
					// the same form processMessage accepts.
					nodeIysStatus.InnerText = status.IysStatus.ToString();
					nodeMessage.AppendChild(nodeIysStatus);

					var nodeKVKKStatus = xmlDocumentStatuses.CreateElement("kvkkStatus");
					nodeKVKKStatus.InnerText = status.KVKKStatus.ToString();
					nodeMessage.AppendChild(nodeKVKKStatus);

					var nodeSubject = xmlDocumentStatuses.CreateElement("subject");
					nodeSubject.InnerText = status.Subject;
					nodeMessage.AppendChild(nodeSubject);

					var nodeExpireDate = xmlDocumentStatuses.CreateElement("expireDate");
					nodeExpireDate.InnerText = status.ExpireDate.ToString("yyyy-MM-dd HH:mm:ss");
					nodeMessage.AppendChild(nodeExpireDate);

					var nodeContent = xmlDocumentStatuses.CreateElement("content");
					nodeContent.InnerText = status.Content;
					nodeMessage.AppendChild(nodeContent);

					var nodeRecipientCount = xmlDocumentStatuses.CreateElement("totalRecipientCount");
					nodeRecipientCount.InnerText = status.TotalRecipientCount.ToString();
					nodeMessage.AppendChild(nodeRecipientCount);

					var nodeRcpStatusList = xmlDocumentStatuses.CreateElement("statusList");
					nodeMessage.AppendChild(nodeRcpStatusList);
					if(status.DetailedRecipientStatus != null)
						foreach (RecipientDetailedStatus messageStatus in status.DetailedRecipientStatus)
						{
							var nodeRcpStatus = xmlDocumentStatuses.CreateElement("rcpStatus");

							var nodeOrderId = xmlDocumentStatuses.CreateElement("orderId");
							nodeOrderId.InnerText = messageStatus.OrderId.ToString();
							nodeRcpStatus.AppendChild(nodeOrderId);

							var nodeAddress = xmlDocumentStatuses.CreateElement("address");
							nodeAddress.InnerText = messageStatus.Address;
							nodeRcpStatus.AppendChild(nodeAddress);

							var nodeFriendlyName = xmlDocumentStatuses.CreateElement("friendlyName");
							nodeFriendlyName.InnerText = messageStatus.FriendlyName;
							nodeRcpStatus.AppendChild(nodeFriendlyName);

							var nodeAmount = xmlDocumentStatuses.CreateElement("amount");
							nodeAmount.InnerText = string.Format("{0:0.00}", messageStatus.Amount);
							nodeRcpStatus.AppendChild(nodeAmount);

							var nodeStatusName = xmlDocumentStatuses.CreateElement("status");
							nodeStatusName.InnerText = MessageProvider.GetRecipientStatusGroupName(messageStatus.StatusId);
							nodeRcpStatus.AppendChild(nodeStatusName);

							var nodeStatusId = xmlDocumentStatuses.CreateElement("statusId");
							// Unlike XmlGetDetailedMessageStatus, each row here also carries the
							// raw statusId, the remoteStatus text and the delivery date next to
							// the status group name.
							nodeStatusId.InnerText = messageStatus.StatusId.ToString();
							nodeRcpStatus.AppendChild(nodeStatusId);

							var nodeRemoteStatus = xmlDocumentStatuses.CreateElement("remoteStatus");
							nodeRemoteStatus.InnerText = messageStatus.RemoteStatus;
							nodeRcpStatus.AppendChild(nodeRemoteStatus);

							var nodeStatusDate = xmlDocumentStatuses.CreateElement("statusDate");
							nodeStatusDate.InnerText = messageStatus.StatusDate.ToString("yyyy-MM-dd HH:mm:ss");
							nodeRcpStatus.AppendChild(nodeStatusDate);

							var nodeDeliveryDate = xmlDocumentStatuses.CreateElement("deliveryDate");
							nodeDeliveryDate.InnerText = messageStatus.DeliveryDate.ToString("yyyy-MM-dd HH:mm:ss");
							nodeRcpStatus.AppendChild(nodeDeliveryDate);

							var nodePartId = xmlDocumentStatuses.CreateElement("partId");
							nodePartId.InnerText = messageStatus.PartId.ToString();
							nodeRcpStatus.AppendChild(nodePartId);

							var nodePartCount = xmlDocumentStatuses.CreateElement("partCount");
							nodePartCount.InnerText = messageStatus.PartCount.ToString();
							nodeRcpStatus.AppendChild(nodePartCount);

							var nodePartText = xmlDocumentStatuses.CreateElement("partText");
							nodePartText.InnerText = messageStatus.PartText;
							nodeRcpStatus.AppendChild(nodePartText);

							nodeRcpStatusList.AppendChild(nodeRcpStatus);
						}
				}
			}

			xmlDocumentStatuses.DocumentElement.AppendChild(nodeStatusList);
			return xmlDocumentStatuses;
		}

		/// <summary>
		/// Büyük mesaj dosyası kesin olarak oluşturmak için kullanılır.
		/// </summary>
		protected XmlDocument XmlProcessLargeMessageCreate(XmlNode nodeSendMessage, int userId, string clientIp)
		{
			// Requires a <message> child, parses it with XmlProcessLargeMessage and passes the
			// result to ProcessLargeMessage. The outcome is reported inside an "ok" packet rather
			// than as an error packet: isSuccessful as "True" or "False", and the exception
			// message, or "" when there is none.
			var nodeProcessLargeMessage = GetXmlNode(nodeSendMessage, "message", true);
			var message = XmlProcessLargeMessage(nodeProcessLargeMessage, userId, clientIp);
            var result = ProcessLargeMessage(message, userId, clientIp);

			XmlDocument xmlDocumentResponse = GetResponsePacket();

			var nodeProcessLargeMessage_Create = xmlDocumentResponse.CreateElement("processLargeMessage_Create");

			var nodeMessageId = xmlDocumentResponse.CreateElement("message");
			nodeMessageId.InnerText = result.MessageId.ToString();
			nodeProcessLargeMessage_Create.AppendChild(nodeMessageId);

			var nodeIsSuccessful = xmlDocumentResponse.CreateElement("isSuccessful");
			nodeIsSuccessful.InnerText = result.IsSuccessful.ToString();
			nodeProcessLargeMessage_Create.AppendChild(nodeIsSuccessful);

			var nodeException = xmlDocumentResponse.CreateElement("exception");
			nodeException.InnerText = result.Exception != null ? result.Exception.Message : "";
			nodeProcessLargeMessage_Create.AppendChild(nodeException);

			xmlDocumentResponse.DocumentElement.AppendChild(nodeProcessLargeMessage_Create);
			return xmlDocumentResponse;
		}

		/// <summary>
		/// Parses the same fields as XmlProcessJob except recipients, with these differences. An
		/// empty iysStatus or kvkkStatus goes to Enum.Parse and is rejected, instead of meaning
		/// WhiteList. MMS content is kept as the outer XML of the whole &lt;content&gt; element,
		/// with no file processing. An empty isPersonalized is rejected. expireSecond must fit an
		/// int, and the default expiry is SendDate plus one day.
		/// </summary>
		public ProcessMesage.ProcessLargeMessage XmlProcessLargeMessage(XmlNode nodeProcessMessage, int userId, string clientIp)
		{
			var message = new ProcessMesage.ProcessLargeMessage();

			//Gelen mesajın typesi smsMmsType tipi olarak alındı
			var messageType = GetXmlNode(nodeProcessMessage, "type", true).InnerText.ToLower().Trim();
			List<string> validMessageType = new List<string> { "sms", "unicodesms", "mms", "tckimliksms", "tckimlikunicodesms", "tckimlikturkcesms", "verginosms", "verginounicodesms", "verginoturkcesms", "turkcesms" };
			if (!validMessageType.Contains(messageType))
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message type value not valid message type"));

			message.MessageType = messageType.ToLower().Equals("sms") ? ProcessMesage.EProcessMessageType.SMS :
				(messageType.Equals("unicodesms") ? ProcessMesage.EProcessMessageType.UNICODE_SMS :
				(messageType.Equals("turkcesms") ? ProcessMesage.EProcessMessageType.TURKCE_SMS :
				(messageType.Equals("tckimliksms") ? ProcessMesage.EProcessMessageType.TCKIMLIK_SMS :
				(messageType.Equals("tckimlikunicodesms") ? ProcessMesage.EProcessMessageType.TCKIMLIK_UNICODE_SMS :
				(messageType.Equals("tckimlikturkcesms") ? ProcessMesage.EProcessMessageType.TCKIMLIK_TURKCE_SMS :
				(messageType.Equals("verginosms") ? ProcessMesage.EProcessMessageType.VERGINO_SMS :
				(messageType.Equals("verginounicodesms") ? ProcessMesage.EProcessMessageType.VERGINO_UNICODE_SMS :
				(messageType.Equals("verginoturkcesms") ? ProcessMesage.EProcessMessageType.VERGINO_TURKCE_SMS :
				(messageType.Equals("mms") ? ProcessMesage.EProcessMessageType.MMS : ProcessMesage.EProcessMessageType.SMS)))))))));
			//Gelen mesajin senderId
			var nodeSenderId = GetXmlNode(nodeProcessMessage, "senderid", true);
			message.SenderId = nodeSenderId.InnerText;
			//Gelen mesajın iys durumunu alma

			var nodeIysStatus = GetXmlNode(nodeProcessMessage, "iysStatus", false);
			try
			{
				message.IysStatus = nodeIysStatus == null ? ProcessMesage.EIysStatus.WhiteList : (ProcessMesage.EIysStatus)Enum.Parse(typeof(ProcessMesage.EIysStatus), nodeIysStatus.InnerText);
			}
			catch
			{
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message iysStatus value not valid message type"));
			}
			//Gelen mesajın kvkk durumunu alma
			var nodeKVKKStatus = GetXmlNode(nodeProcessMessage, "kvkkStatus", false);
			try
			{
				message.KVKKStatus = nodeKVKKStatus == null ? ProcessMesage.EKVKKStatus.WhiteList : (ProcessMesage.EKVKKStatus)Enum.Parse(typeof(ProcessMesage.EKVKKStatus), nodeKVKKStatus.InnerText);
			}
			catch
			{
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message kvkkStatus value not valid message type"));
			}
			//Gelen mesajın subject kontrolu
			var nodeSubject = GetXmlNode(nodeProcessMessage, "subject", false);
			message.Subject = nodeSubject != null ? nodeSubject.InnerText : "";
			//Mesaj tipi mms ise içerik xml olarak, değilse metin olarak alınır
			var nodeContent = GetXmlNode(nodeProcessMessage, "content", true);
			// For MMS the stored content includes the <content> tags themselves, e.g.
			// "<content><mimepart .../></content>"; other types store only the text.
			message.Content = message.MessageType == ProcessMesage.EProcessMessageType.MMS ? nodeContent.OuterXml : nodeContent.InnerText;

			//isPersonalized node'u
			var nodeIsPersonalized = GetXmlNode(nodeProcessMessage, "isPersonalized", false);
			try
			{
				// An absent element means false, but a present empty element fails bool.Parse and
				// becomes XmlNodeValue.
				message.IsPersonalized = nodeIsPersonalized != null && bool.Parse(nodeIsPersonalized.InnerText);
			}
			catch
			{
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message isPErsonalized value not valid boolean type"));
			}

			var nodeDiscardBulkAnnoySettings = GetXmlNode(nodeProcessMessage, "discardBulkAnnoySettings", false);
			try
			{
				message.DiscardBulkAnnoySettings = nodeDiscardBulkAnnoySettings != null && !string.IsNullOrEmpty(nodeDiscardBulkAnnoySettings.InnerText) && bool.Parse(nodeDiscardBulkAnnoySettings.InnerText);
			}
			catch
			{
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message _nodeDiscardBulkAnnoySettings value not valid boolean type"));
			}

			var nodeBulkAnnoyPeriod = GetXmlNode(nodeProcessMessage, "bulkAnnoyPeriod", false);
			try
			{
				// Same byte range rule as XmlProcessJob: 0 to 255, with 0 when the value is absent
				// or empty.
				message.BulkAnnoyPeriod = nodeBulkAnnoyPeriod == null || string.IsNullOrEmpty(nodeBulkAnnoyPeriod.InnerText) ? (byte)0 : byte.Parse(nodeBulkAnnoyPeriod.InnerText);
			}
			catch
			{
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processMessage/message _nodeBulkAnnoyPeriod value not valid byte type"));
			}
			//sendDate node'u
			DateTime sendDate = DateTime.UtcNow;
			var nodeSendDate = GetXmlNode(nodeProcessMessage, "sendDate", false);
			var nodeSendSeconds = GetXmlNode(nodeProcessMessage, "sendSecond", false);
			if (nodeSendDate != null && !string.IsNullOrEmpty(nodeSendDate.InnerText))
			{
				if (!DateTime.TryParse(nodeSendDate.InnerText, out sendDate))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/processMessage/message sendDate can't be converted to date");
			}
			else if (nodeSendSeconds != null && !string.IsNullOrEmpty(nodeSendSeconds.InnerText))
			{
				int sendSeconds;
				if (!int.TryParse(nodeSendSeconds.InnerText, out sendSeconds))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/processMessage/message sendSecond value is not an integer.");
				sendDate = sendDate.AddSeconds(sendSeconds);
			}
			message.SendDate = sendDate;
			//expireDate node'u
			int expireSecond = 0;
			var nodeExpireDate = GetXmlNode(nodeProcessMessage, "expireDate", false);
			var nodeExpireSecond = GetXmlNode(nodeProcessMessage, "expireSecond", false);
			if (nodeExpireDate != null && !string.IsNullOrEmpty(nodeExpireDate.InnerText))
			{
				if (!DateTime.TryParse(nodeExpireDate.InnerText, out DateTime expireDate))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/processMessage/message expireDate can't be converted to date");
				message.ExpireDate = expireDate;
			}
			else if (nodeExpireSecond != null && !string.IsNullOrEmpty(nodeExpireSecond.InnerText))
			{
				if (!int.TryParse(nodeExpireSecond.InnerText, out expireSecond))
					throw new APIException(APIError.XmlNodeValue, "/packet/body/sendMessage/validityPeriod value not an integer.");
				message.ExpireDate = message.SendDate.AddSeconds(expireSecond);
			}
			else
			{
				// With no expiry given, ExpireDate is one day after SendDate, the same 86400
				// seconds that XmlProcessJob uses.
				message.ExpireDate = message.SendDate.AddDays(1);
			}

			return message;
		}

		protected XmlDocument XmlProcessLargeMessage_AddRecipient(XmlNode nodeSendMessage, int userId, string clientIp)
		{
			// messageId is required and must start with "J", and it is passed on as the full
			// string, prefix included. Each <recipient> needs an <address> child, while <content>
			// is optional and defaults to "". An empty <recipients> element passes an empty
			// collection. The outcome is reported in an "ok" packet, as for
			// processLargeMessage_Create.
			var nodeMessageId = GetXmlNode(nodeSendMessage, "messageId", true);
			var nodeRecipients = GetXmlNode(nodeSendMessage, "recipients", true);
			var recipientNodeList = nodeRecipients.SelectNodes("recipient");

			var messageId = nodeMessageId.InnerText;
			if (!messageId.StartsWith("J"))
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processLargeMessage_AddRecipient message value is not valid" + messageId));


			var recipientList = new CustomizedRecipientCollection();
			foreach (XmlNode nodeRecipient in recipientNodeList)
			{
				var customizedRecipient = new CustomizedRecipient();
				var nodeAddress = GetXmlNode(nodeRecipient, "address", true);
				var nodeContent = GetXmlNode(nodeRecipient, "content", false);
				customizedRecipient.Address = nodeAddress.InnerText;
				customizedRecipient.Content = nodeContent != null ? nodeContent.InnerText : "";
				recipientList.Add(customizedRecipient);
			}

			var result = ProcessLargeMessage_AddRecipient(messageId, recipientList, userId);

			XmlDocument xmlDocumentResponse = GetResponsePacket();

			var nodeProcessLargeMessage_AddRecipient = xmlDocumentResponse.CreateElement("processLargeMessage_AddRecipient");

			var nodeMessage = xmlDocumentResponse.CreateElement("message");
			nodeMessage.InnerText = result.MessageId.ToString();
			nodeProcessLargeMessage_AddRecipient.AppendChild(nodeMessage);

			var nodeIsSuccessful = xmlDocumentResponse.CreateElement("isSuccessful");
			nodeIsSuccessful.InnerText = result.IsSuccessful.ToString();
			nodeProcessLargeMessage_AddRecipient.AppendChild(nodeIsSuccessful);

			var nodeException = xmlDocumentResponse.CreateElement("exception");
			nodeException.InnerText = result.Exception != null ? result.Exception.Message : "";
			nodeProcessLargeMessage_AddRecipient.AppendChild(nodeException);

			xmlDocumentResponse.DocumentElement.AppendChild(nodeProcessLargeMessage_AddRecipient);
			return xmlDocumentResponse;
		}

		protected XmlDocument XmlProcessLargeMessage_Send(XmlNode nodeSendMessage, int userId, string clientIp)
		{
			// Same "J" check as AddRecipient. The full id string goes to ProcessLargeMessage_Send,
			// and the id, success flag and exception message are reported in an "ok" packet.
			var nodeMessageId = GetXmlNode(nodeSendMessage, "messageId", true);
			var messageId = nodeMessageId.InnerText;
			if (!messageId.StartsWith("J"))
				throw new APIException(APIError.XmlNodeValue, string.Format("/packet/body/processLargeMessage_Send message value is not valid" + messageId));

			var result = ProcessLargeMessage_Send(messageId, userId);
			XmlDocument xmlDocumentResponse = GetResponsePacket();

			var nodeProcessLargeMessage_Send = xmlDocumentResponse.CreateElement("processLargeMessage_Send");

			var nodeMessage = xmlDocumentResponse.CreateElement("message");
			nodeMessage.InnerText = result.MessageId.ToString();
			nodeProcessLargeMessage_Send.AppendChild(nodeMessage);

			var nodeIsSuccessful = xmlDocumentResponse.CreateElement("isSuccessful");
			nodeIsSuccessful.InnerText = result.IsSuccessful.ToString();
			nodeProcessLargeMessage_Send.AppendChild(nodeIsSuccessful);

			var nodeException = xmlDocumentResponse.CreateElement("exception");
			nodeException.InnerText = result.Exception != null ? result.Exception.Message : "";
			nodeProcessLargeMessage_Send.AppendChild(nodeException);

			xmlDocumentResponse.DocumentElement.AppendChild(nodeProcessLargeMessage_Send);
			return xmlDocumentResponse;
		}

		/// <summary>
		/// Same parsing and response layout as XmlSendMessages, including useGrouping and the
		/// per-message error handling, but sends through SendMessages2. It serves sendmessage,
		/// sendmessages and sendmessagemass, while XmlSendMessages serves sendmessage2.
		/// </summary>
		protected XmlDocument XmlSendMessages2(XmlNode nodeSendMessage, int userId, string clientIp)
		{
			var messageList = new List<ZenneNia.API.Message>();

			var messageNodes = nodeSendMessage.SelectNodes("message");
			var nodeUseGrouping = nodeSendMessage.Attributes["useGrouping"];

			bool isMultipleSender = messageNodes.Count > 0;
			bool useGrouping = nodeUseGrouping != null && nodeUseGrouping.InnerText == "1";

			if (isMultipleSender)
			{
				foreach (XmlNode itemMessage in messageNodes)
					messageList.Add(XmlGetSendMessage(itemMessage));
			}
			else
			{
				messageList.Add(XmlGetSendMessage(nodeSendMessage));
			}

			// As in XmlSendMessages, the negated useGrouping flag is passed, so a grouped request
			// passes false.
			var results = SendMessages2(messageList, !useGrouping, userId, clientIp);


			var xmlDocumentResponse = GetResponsePacket();
			if (isMultipleSender)
			{
				var nodeMessages = xmlDocumentResponse.CreateElement("messages");
				foreach (var result in results)
				{
					var nodeMessage = xmlDocumentResponse.CreateElement("message");
					nodeMessage.SetAttribute("isSuccessful", result.IsSuccessful ? "1" : "0");

					if (result.Exception != null)
					{
						var nodeError = GetErrorNode(result.Exception, xmlDocumentResponse);
						nodeMessage.AppendChild(nodeError);
					}
					else
					{
						var nodeMsgIdList = xmlDocumentResponse.CreateElement("msgIdList");
						if (useGrouping)
						{
							foreach (int messageId in result.MessageIds)
							{
								var nodeMsgId = xmlDocumentResponse.CreateElement("msgId");
								nodeMsgId.InnerText = messageId.ToString();
								nodeMsgIdList.AppendChild(nodeMsgId);
							}
						}
						else
						{
							foreach (var recipient in result.Recipients)
							{
								var nodeMsgId = xmlDocumentResponse.CreateElement("msgId");
								nodeMsgId.InnerText =
									string.Format("{0:0000000000}-{1:0000000000}", recipient.MessageId, recipient.RecipientId);
								nodeMsgIdList.AppendChild(nodeMsgId);
							}
						}
						nodeMessage.AppendChild(nodeMsgIdList);
					}
					nodeMessages.AppendChild(nodeMessage);
				}
				xmlDocumentResponse.DocumentElement.AppendChild(nodeMessages);
				return xmlDocumentResponse;
			}

			foreach (var result in results)
			{
				if (result.Exception != null)
					throw result.Exception;
				var nodeMsgIdList = xmlDocumentResponse.CreateElement("msgIdList");
				if (useGrouping)
				{

					foreach (int messageId in result.MessageIds)
					{
						var nodeMsgId = xmlDocumentResponse.CreateElement("msgId");
						nodeMsgId.InnerText = messageId.ToString();
						nodeMsgIdList.AppendChild(nodeMsgId);
					}

				}
				else
				{
					foreach (var recipient in result.Recipients)
					{
						var nodeMsgId = xmlDocumentResponse.CreateElement("msgId");
						nodeMsgId.InnerText =
							string.Format("{0:0000000000}-{1:0000000000}", recipient.MessageId, recipient.RecipientId);
						nodeMsgIdList.AppendChild(nodeMsgId);
					}
				}
				xmlDocumentResponse.DocumentElement.AppendChild(nodeMsgIdList);
			}
			return xmlDocumentResponse;
		}
		/// <summary>
		/// Fixed name this API reports to its base class.
		/// </summary>
		public override string APIName
		{
			get { return "/services/xml"; }
		}
		/// <summary>
		/// Set from the incoming header on each ExecuteRequest call, before authorization, so the
		/// instance holds the header of its latest request even when that request later fails.
		/// </summary>
		public PacketAuthHeader RequestPacketAuthHeader { get; protected set; }

		/// <summary>
		/// APIXMLService'in metodlarını kullanmak için oluşturduğumuz yapındır.
		/// </summary>
		public class PacketAuthHeader
		{
			/// <summary>
			/// Empty exactly when the sessionId path was taken; ExecuteRequest relies on this to
			/// pick which ValidateAuthorization overload to call.
			/// </summary>
			public string Username { get; protected set; }

			public string Password { get; protected set; }

			/// <summary>
			/// Stays Guid.Empty when credentials were used instead of a session id.
			/// </summary>
			public Guid SessionId { get; protected set; }

			/// <summary>
			/// Reads the /packet/header/auth element. A non-empty &lt;sessionId&gt; child wins: it
			/// must be a Guid string, or the Guid constructor throws FormatException, reported as
			/// Unknown; Username becomes "" and Password stays null. Otherwise a non-empty userName
			/// attribute is required, and the password attribute defaults to "". With neither,
			/// XmlNodeMissing is thrown. sessionId is a child element, while userName and password
			/// are attributes.
			/// </summary>
			public PacketAuthHeader(XmlNode nodePacketAuthHeader)
			{
				XmlNode nodeSessionId = nodePacketAuthHeader.SelectSingleNode("sessionId");
				if (nodeSessionId != null && nodeSessionId.InnerText != string.Empty)
				{
					this.SessionId = new Guid(nodeSessionId.InnerText);
					this.Username = string.Empty;
					return;
				}

				if (nodePacketAuthHeader.Attributes["userName"] != null && nodePacketAuthHeader.Attributes["userName"].InnerText != string.Empty)
				{
					this.Username = nodePacketAuthHeader.Attributes["userName"].InnerText;
					this.Password = nodePacketAuthHeader.Attributes["password"] != null ?
						nodePacketAuthHeader.Attributes["password"].InnerText : string.Empty;
					return;
				}

				throw new APIException(APIError.XmlNodeMissing, "/packet/header/auth or packet/header/sessionId node must be filled.");
			}
		}
	}
}
