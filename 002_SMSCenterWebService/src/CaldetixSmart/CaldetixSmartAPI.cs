/*
 * Wraps remote subscriber-lookup SOAP services behind one API class and exposes one of them
 * through an XML packet endpoint. Each query method loads the caller's stored smart-capability
 * credentials by user id and opens a fresh remote session with GetNewSessionId. It puts that
 * session id into the service-specific token, calls the service and copies the reply field by
 * field into local result types. Failures are logged and rethrown as APIException.
 * ExecuteXmlRequest parses an incoming packet, stores its auth header, authorizes by credentials
 * or by session id, then dispatches on the lower-cased name of the first body child. Outcomes
 * return as packet documents, and errors become a packet of type "error" instead of being thrown.
 */
namespace SMSCenterWebService.CaldetixSmart
{
    using ZenneNia.API;
    using static ZenneNia.XmlWebService.API;
    using CaldetixSmartDeviceChangeService = SMSCenterWebService.CaldetixSmartUDMQueryService;
    using GARMENIA.RalrovanLibrary.CaldetixSmart;
    using SMSCenter;
    using SMSCenter.Authorizes;
    using SMSCenter.Users.Configs;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    public class CaldetixSmartAPI : APIBase
    {
        public override string APIName
        {
            get
            {
                return "/services/caldetixSmart";
            }
        }

        /// <summary>
        /// Filled from /packet/header/auth by every ExecuteXmlRequest call and kept on the
        /// instance, so it only ever holds the header of the latest packet this object processed.
        /// </summary>
        public PacketAuthHeader RequestPacketAuthHeader { get; protected set; }

        private void LogInfo(string logTxt, params object[] parameters)
        {
            MainSystem.Context.LogWebServiceInfoFormat(logTxt, parameters);
        }
        private void LogError(string logTxt)
        {
            MainSystem.Context.LogWebServiceError(logTxt);
        }

        /// <summary>
        /// Opens a new remote session and returns its id. The three inputs are trimmed first, so
        /// surrounding spaces in stored settings do not reach the service, and a null input fails
        /// inside Trim. The client is closed before the result is checked. A null or empty id
        /// counts as failed authentication.
        /// </summary>
        public string GetNewSessionId(string userId, string password, string variant)
        {
            try
            {
                CaldetixSmartAuthenticationService.AuthenticationClient client = new CaldetixSmartAuthenticationService.AuthenticationClient();
                // The remote call takes user id, variant, password in that order, which differs
                // from this method's parameter order.
                string resultCode = client.createSession(userId.Trim(), variant.Trim(), password.Trim() );
                client.Close();
                // Logging happens before the empty check, so failed attempts are logged too, with
                // an empty session id. The password is never logged.
                LogInfo("TCELLSMART NewSessionId requested, userId:{0} variant:{1} sessionId:{2} ",userId,variant,resultCode);
                if (string.IsNullOrEmpty(resultCode))
                {
                    throw new APIException(APIError.RalrovanServiceAuthenticationError, "User authentication error");
                }

                return resultCode;
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                throw new APIException(APIError.RalrovanServiceInnerException, "Ralrovan service threw an exception", ex);
            }
        }
        /// <summary>
        /// Every call opens its own remote session; no session id is cached or reused between
        /// calls.
        /// </summary>
        public MsisdnSegmentResult GetMsisdnSegment(string msisdn, int userId)
        {
            try
            {
                UserSettingsCaldetix userSettings = MainSystem.Context.Users.GetUser(userId).SettingsCaldetix;
                string sessionId = this.GetNewSessionId(userSettings.SmartCapabilities_UserId, userSettings.SmartCapabilities_Password, userSettings.SmartCapabilities_VariantId);

                CaldetixSmartSegmentService.toskaServiceMsisdnCorporateWs toskaServiceMsisdnCorporateSegment = new CaldetixSmartSegmentService.toskaServiceMsisdnCorporateWs();
                CaldetixSmartSegmentService.token token = new CaldetixSmartSegmentService.token();
                token.sessionId = sessionId;
                toskaServiceMsisdnCorporateSegment.tokenValue = token;
                // Only the error code, error description and result code are carried over from the
                // remote reply; no other fields are copied.
                CaldetixSmartSegmentService.MsisdnCorporateResult msisdnInfo = toskaServiceMsisdnCorporateSegment.getCoporateType(msisdn);
                
                MsisdnSegmentResult msisdnSegmentResult = new MsisdnSegmentResult();
                msisdnSegmentResult.errorCode = msisdnInfo.errorCode;
                msisdnSegmentResult.errorDescription = msisdnInfo.errorDescription;
                msisdnSegmentResult.resultCode = msisdnInfo.resultCode;
                return msisdnSegmentResult;
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                throw new APIException(APIError.RalrovanServiceInnerException, "Ralrovan service threw an exception", ex);
            }
        }

        /// <summary>
        /// The session id is stored directly on the service token. The remote call gets the
        /// national number as a 64-bit value, so leading zeros cannot be sent.
        /// </summary>
        public TCKNResult GetMsisdnListForTCKN(Int64 tckno, int userId)
        {
            try
            {
                UserSettingsCaldetix userSettings = MainSystem.Context.Users.GetUser(userId).SettingsCaldetix;
                CaldetixSmartGetMsisdnListForTCKNService.token token = new CaldetixSmartGetMsisdnListForTCKNService.token();
                token.sessionId = GetNewSessionId(userSettings.SmartCapabilities_UserId, userSettings.SmartCapabilities_Password, userSettings.SmartCapabilities_VariantId);

                CaldetixSmartGetMsisdnListForTCKNService.toskaServiceTCKNSearchWs tcellservice = new CaldetixSmartGetMsisdnListForTCKNService.toskaServiceTCKNSearchWs();
                tcellservice.tokenValue = token;
                // The second argument is the same fixed value for every query.
                CaldetixSmartGetMsisdnListForTCKNService.TCKNResult tcellresult = tcellservice.getMsisdnListForTCKN(tckno, 100);
                
                TCKNResult result = new TCKNResult();
                result.errorCode = tcellresult.errorCode;
                result.errorDescription = tcellresult.errorDescription;
                result.resultCode = tcellresult.resultCode;
                // Logged only after the remote call succeeds. It records the configured user id
                // and variant, not the local userId parameter.
                LogInfo("TCELLSMART getMsisdnListForTCKN, userId:{0} variant:{1} sessionId:{2} tckno:{3}", userSettings.SmartCapabilities_UserId, userSettings.SmartCapabilities_VariantId, token.sessionId, tckno.ToString());
                
                return result;
            }
            catch (Exception ex)
            {
                // Unlike the sibling methods, this one also logs the stack trace.
                LogError(ex.Message+" Stack Trace: " + ex.StackTrace);
                throw new APIException(APIError.RalrovanServiceInnerException, "Ralrovan service threw an exception", ex);
            }
        }
        /// <summary>
        /// Returns one entry per record in the remote list, in the order received, and an empty
        /// array when the list is empty.
        /// </summary>
        public SimCardChangeResult[] GetSimCardChangeInfo(string msisdn, DateTime trustedDate, int userId)
        {
            try
            {
                UserSettingsCaldetix userSettings = MainSystem.Context.Users.GetUser(userId).SettingsCaldetix;
                CaldetixSmartSimCardChangeDateService.token token = new CaldetixSmartSimCardChangeDateService.token();
                token.sessionId = GetNewSessionId(userSettings.SmartCapabilities_UserId, userSettings.SmartCapabilities_Password, userSettings.SmartCapabilities_VariantId);

                CaldetixSmartSimCardChangeDateService.getSimCardChangeDate simCardChangeDateService = new CaldetixSmartSimCardChangeDateService.getSimCardChangeDate();
                simCardChangeDateService.tokenValue = token;
                // The date goes out as text with day, month and year first, then a 24-hour time.
                // In .NET custom formats '.' is literal, but ':' is the current culture's time
                // separator.
                CaldetixSmartSimCardChangeDateService.OTPImsiChangeDateList imsiChangeDateList = simCardChangeDateService.paymentOTPGetSimcardChangeDate(trustedDate.ToString("dd.MM.yyyy HH:mm:ss"), msisdn);


                List<SimCardChangeResult> simCardChangeResult = new List<SimCardChangeResult>();
                // A null otpList throws here and reaches the catch block, so the caller gets the
                // wrapped APIException.
                foreach (CaldetixSmartSimCardChangeDateService.OTPImsiChangeDate imsiChangeDate in imsiChangeDateList.otpList)
                {
                    SimCardChangeResult simCardChange = new SimCardChangeResult();
                    simCardChange.acttype = imsiChangeDate.acttype;
                    simCardChange.coid = imsiChangeDate.coid;
                    simCardChange.lastactdate = imsiChangeDate.lastactdate;
                    simCardChange.lastimsichangedate = imsiChangeDate.lastimsichangedate;
                    simCardChange.msisdn = imsiChangeDate.msisdn;
                    simCardChange.oprid = imsiChangeDate.oprid;
                    simCardChange.retCode = imsiChangeDate.retcode;
                    simCardChange.retDesc = imsiChangeDate.retdesc;
                    simCardChangeResult.Add(simCardChange);
                }

                return simCardChangeResult.ToArray();
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                throw new APIException(APIError.RalrovanServiceInnerException, "Ralrovan service threw an exception", ex);
            }
        }
        /// <summary>
        /// Uses the alias declared at the top, which points at the same UDM query service namespace
        /// that getUDMByMSISDN uses.
        /// </summary>
        public DeviceChangeResult GetDeviceChangeInfo(string msisdn, DateTime trustedDate, int userId)
        {
            try
            {
                UserSettingsCaldetix userSettings = MainSystem.Context.Users.GetUser(userId).SettingsCaldetix;
                string sessionId = this.GetNewSessionId(userSettings.SmartCapabilities_UserId, userSettings.SmartCapabilities_Password, userSettings.SmartCapabilities_VariantId);

                CaldetixSmartDeviceChangeService.token token = new CaldetixSmartDeviceChangeService.token();
                token.sessionId = sessionId;

                CaldetixSmartDeviceChangeService.DeviceChangeByDateInput deviceChangeByDateInput = new CaldetixSmartDeviceChangeService.DeviceChangeByDateInput();
                // The single msisdn is parsed to Int64 and sent as a one-element array. A
                // non-numeric or out-of-range value throws here and is wrapped by the catch block.
                deviceChangeByDateInput.msisdn = new long[] { (Int64.Parse(msisdn)) };
                deviceChangeByDateInput.header = new CaldetixSmartDeviceChangeService.Header();
                // The header values are constants and are not derived from the caller;
                // transactionDate is DateTime's default (MinValue).
                deviceChangeByDateInput.header.userId = "";
                deviceChangeByDateInput.header.transactionId = "60001291384579871";
                deviceChangeByDateInput.header.transactionDate = new DateTime();
                deviceChangeByDateInput.header.operationName = "";
                deviceChangeByDateInput.header.application = "OTAP";
                deviceChangeByDateInput.time = trustedDate;

                CaldetixSmartDeviceChangeService.udmServicePortClient deviceChangeClient = new CaldetixSmartDeviceChangeService.udmServicePortClient();
                CaldetixSmartDeviceChangeService.DeviceChangeByDateOutput deviceChangeByDateOutput = deviceChangeClient.UDM_QuerywithMSISDN_DeviceChangebyDate(token, deviceChangeByDateInput);
                deviceChangeClient.Close();

                DeviceChangeResult deviceChangeResult = new DeviceChangeResult();
                List<DeviceChange> listOfDevicechanges = new List<DeviceChange>();

                // Only msisdn and status are carried over from each remote device-change entry;
                // result code and description come from the output's result object.
                foreach (CaldetixSmartDeviceChangeService.DeviceChange deviceChange in deviceChangeByDateOutput.deviceChange)
                {
                    DeviceChange devChg = new DeviceChange();
                    devChg.msisdn = deviceChange.msisdn;
                    devChg.status = deviceChange.status;
                    listOfDevicechanges.Add(devChg);
                }
                deviceChangeResult.deviceChange = listOfDevicechanges.ToArray();
                deviceChangeResult.operationalResult = new OperationalResult() { resultCode = deviceChangeByDateOutput.result.resultCode, resultDescription = deviceChangeByDateOutput.result.resultDescription };
                return deviceChangeResult;
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                throw new APIException(APIError.RalrovanServiceInnerException, "Ralrovan service threw an exception", ex);
            }
        }
        
        /// <summary>
        /// Checks whether the msisdn belongs to the given national number. The msisdn string is
        /// parsed with long.Parse, so non-numeric input fails and comes back as the wrapped
        /// APIException.
        /// </summary>
        public ConfirmMsisdnTcknResult ConfirmMsisdnTckn(string msisdn, long tckno, int userId)
        {
            try
            {
                UserSettingsCaldetix userSettings = MainSystem.Context.Users.GetUser(userId).SettingsCaldetix;
                string sessionId = this.GetNewSessionId(userSettings.SmartCapabilities_UserId, userSettings.SmartCapabilities_Password, userSettings.SmartCapabilities_VariantId);
                CaldetixSmartConfirmTcknService.token token = new CaldetixSmartConfirmTcknService.token();
                token.sessionId = sessionId;

                CaldetixSmartConfirmTcknService.toskaSecureMernisOperationsWs confirmTckn = new CaldetixSmartConfirmTcknService.toskaSecureMernisOperationsWs();
                confirmTckn.tokenValue = token;
                // The remote call takes the national number first and the msisdn second.
                CaldetixSmartConfirmTcknService.Result confirmMsisdn = confirmTckn.confirmTcknMsisdn(tckno, long.Parse(msisdn));
                return new ConfirmMsisdnTcknResult() { errorCode = confirmMsisdn.errorCode, errorDescription = confirmMsisdn.errorDescription, resultCode = confirmMsisdn.resultCode };
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                throw new APIException(APIError.RalrovanServiceInnerException, "Ralrovan service threw an exception", ex);
            }
        }
        /// <summary>
        /// Queries device data for several msisdns at once; history is passed through unchanged.
        /// The nested remote reply is rebuilt as local types: one DeviceQueryResultInfo per remote
        /// result, each with its attribute and device-info lists turned into arrays.
        /// </summary>
        public DeviceQueryResult getUDMByMSISDN(Int64[] msisdn, Boolean history, int userId)
        {
            try
            {
                UserSettingsCaldetix userSettings = MainSystem.Context.Users.GetUser(userId).SettingsCaldetix;
                string sessionId = this.GetNewSessionId(userSettings.SmartCapabilities_UserId, userSettings.SmartCapabilities_Password, userSettings.SmartCapabilities_VariantId);

                CaldetixSmartUDMQueryService.token token = new CaldetixSmartUDMQueryService.token();
                token.sessionId = sessionId;

                CaldetixSmartUDMQueryService.udmServicePortClient udmClient = new CaldetixSmartUDMQueryService.udmServicePortClient();

                CaldetixSmartUDMQueryService.QueryByMsisdnInput udmQueryInput = new CaldetixSmartUDMQueryService.QueryByMsisdnInput();
                udmQueryInput.msisdn = msisdn;
                udmQueryInput.history = history;
                CaldetixSmartUDMQueryService.QueryByMsisdnOutput udmQueryOutput = udmClient.UDM_QueryByMSISDN(token, udmQueryInput);
                udmClient.Close();

                DeviceQueryResult deviceQueryResult = new DeviceQueryResult();

                deviceQueryResult.operationalResult = new OperationalResult() { resultCode = udmQueryOutput.result.resultCode, resultDescription = udmQueryOutput.result.resultDescription };
                List<DeviceQueryResultInfo> listOfDeviceQuery = new List<DeviceQueryResultInfo>();

                foreach (CaldetixSmartUDMQueryService.DeviceQueryResult udmDeviceResult in udmQueryOutput.deviceQueryResult)
                {
                    DeviceQueryResultInfo devQryResInfo = new DeviceQueryResultInfo();
                    devQryResInfo.msisdnField = udmDeviceResult.msisdn;
                    List<DeviceAttribute> listOfDeviceAttribute = new List<DeviceAttribute>();
                    List<DeviceInfo> listOfDeviceInfo = new List<DeviceInfo>();

                    foreach (CaldetixSmartUDMQueryService.DeviceAttribute devAtrb in udmDeviceResult.deviceAttribute)
                    {
                        // The *Specified flags are copied along with the ids they accompany, so
                        // the caller can tell a missing id from a real zero.
                        DeviceAttribute attribute = new DeviceAttribute() { deviceAttribute = devAtrb.deviceAttribute, deviceAttributeId = devAtrb.deviceAttributeId, deviceAttributeIdSpecified = devAtrb.deviceAttributeIdSpecified, deviceAttributeValue = devAtrb.deviceAttributeValue, deviceAttributeValueId = devAtrb.deviceAttributeValueId, deviceAttributeValueIdSpecified = devAtrb.deviceAttributeValueIdSpecified };
                        listOfDeviceAttribute.Add(attribute);
                    }

                    // Only brand, model, IMEI and date are copied from each remote device entry.
                    foreach (CaldetixSmartUDMQueryService.DeviceInfo devInfo in udmDeviceResult.deviceInfo)
                    {
                        DeviceInfo devqryInfo = new DeviceInfo() { deviceBrand = devInfo.deviceBrand, deviceModel = devInfo.deviceModel, imei = devInfo.imei, date = devInfo.date };
                        listOfDeviceInfo.Add(devqryInfo);
                    }
                    devQryResInfo.deviceAttributeField = listOfDeviceAttribute.ToArray();
                    devQryResInfo.deviceInfoField = listOfDeviceInfo.ToArray();
                    listOfDeviceQuery.Add(devQryResInfo);
                }
                deviceQueryResult.resultInfo = listOfDeviceQuery.ToArray();
                return deviceQueryResult;
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                throw new APIException(APIError.RalrovanServiceInnerException, "Ralrovan service threw an exception", ex);
            }
        }

        /// <summary>
        /// Entry point for raw XML packets. It expects /packet/header/auth and /packet/body, and
        /// the first child of body names the command. For example, a body holding
        /// &lt;getMsisdnListForTCKN&gt;&lt;tckno&gt;…&lt;/tckno&gt;&lt;/getMsisdnListForTCKN&gt;
        /// dispatches to "getmsisdnlistfortckn". It always returns a document: errors are turned
        /// into an error packet, not thrown.
        /// </summary>
        public XmlDocument ExecuteXmlRequest(string xml, string clientIp)
        {
            try
            {
                if (string.IsNullOrEmpty(xml))
                {
                    throw new ZenneNia.API.APIException(APIError.XmlEmptyError, "no input to process.");
                }

                XmlDocument inputDoc = new XmlDocument();

                // Malformed XML throws XmlException here, which the second catch maps to
                // XmlDocumentError.
                inputDoc.LoadXml(xml);
                if (inputDoc.DocumentElement == null)
                {
                    throw new ZenneNia.API.APIException(APIError.XmlEmptyError, "documentElement does not exist.");
                }
                // Both node lookups pass true, so a packet missing the auth header or the body
                // becomes an XmlNodeMissing error packet.
                XmlNode nodeTargetAuth = GetXmlNode(inputDoc, "/packet/header/auth", true);
                RequestPacketAuthHeader = new ZenneNia.XmlWebService.API.PacketAuthHeader(nodeTargetAuth);

                //get command node.
                XmlNode nodeTarget = GetXmlNode(inputDoc, "/packet/body", true).FirstChild;

                if (nodeTarget == null)
                {
                    throw new ZenneNia.API.APIException(APIError.MissingActionNode, "/packet doesn't contain any action node.");
                }

                // Lower-casing makes command matching case-insensitive; the error message below
                // still shows the original name.
                string operationName = nodeTarget.Name.ToLowerInvariant();
                AuthResponse authState = null;
                // A non-empty username selects credential authorization, and the flag is true only
                // for the opensession command. Otherwise the header's session id must already be
                // valid.
                if (RequestPacketAuthHeader.Username != string.Empty)
                {
                    authState = this.ValidateAuthorization(RequestPacketAuthHeader.Username, RequestPacketAuthHeader.Password, operationName == "opensession", clientIp);
                }
                else
                {
                    authState = this.ValidateAuthorization(RequestPacketAuthHeader.SessionId);
                }
                switch (operationName)
                {
                    case "opensession":                        
                        // Returns the session id produced by authorization; the contents of the
                        // opensession node are not read.
                        return this.XmlOpenSession(nodeTarget, authState.SessionId.ToString());
                        
                    case "getmsisdnlistfortckn":
                        // The TCKN lookup runs under the user id that authorization resolved, not
                        // under any id taken from the packet.
                        return ExecuteGetMsisdnListForTCKN(nodeTarget, authState.UserId);
                    default:
                        throw new ZenneNia.API.APIException(APIError.UnknownCommand, string.Format("unknown node '{0}'", nodeTarget.Name));
                }
                
            }
            catch (APIException ex)
            {
                return GetResponsePacket(ex);
            }
            catch (System.Xml.XmlException xmlEx)
            {
                APIException ex = new APIException(APIError.XmlDocumentError, xmlEx.Message, xmlEx);
                return GetResponsePacket(ex);
            }
            catch (System.Exception ex1)
            {
                APIException ex = new APIException(APIError.Unknown, ex1.Message, ex1);
                return GetResponsePacket(ex);
            }
        }
        /// <summary>
        /// Requires exactly one child node and uses its InnerText; the child's element name is not
        /// checked. long.Parse failures escape to ExecuteXmlRequest and are reported as Unknown.
        /// </summary>
        private XmlDocument ExecuteGetMsisdnListForTCKN(XmlNode _nodeTarget, int userId)
        {
            String tckno;
            XmlNodeList nodesInput = _nodeTarget.ChildNodes;
            if (nodesInput.Count == 0)
            {
                throw new APIException(APIError.XmlNodeMissing, "node 'tckno' not exist.");
            }
            if (nodesInput.Count > 1)
            {
                throw new APIException(APIError.UnsupportedInnerNodeAmount, "can query only one 'tckno' at the same time");
            }
            tckno = _nodeTarget.ChildNodes[0].InnerText;

            TCKNResult tcknResult = GetMsisdnListForTCKN(long.Parse(tckno), userId);

            XmlDocument responseXmlDocument = GetResponsePacket();
            XmlElement getMsisdnListForTCKN = responseXmlDocument.CreateElement("getMsisdnListForTCKN");
            XmlElement errorCode = responseXmlDocument.CreateElement("errorCode");
            // Zero-padded to at least three digits, so an error code of 7 is written as "007".
            errorCode.InnerText = tcknResult.errorCode.ToString("000");
            getMsisdnListForTCKN.AppendChild(errorCode);
            
            XmlElement errorDescription = responseXmlDocument.CreateElement("errorDescription");
            errorDescription.InnerText = tcknResult.errorDescription;
            getMsisdnListForTCKN.AppendChild(errorDescription);
            
            XmlElement msisdnList = responseXmlDocument.CreateElement("msisdnList");
            // A null result list still produces an empty msisdnList element, because it falls back
            // to an empty array.
            foreach (var msisdnFromService in tcknResult.resultCode ?? new object[0])
            {
                XmlElement msisdn = responseXmlDocument.CreateElement("msisdn");
                msisdn.InnerText = msisdnFromService.ToString();
                msisdnList.AppendChild(msisdn);
            }
            getMsisdnListForTCKN.AppendChild(msisdnList);

            // The result element is appended under the root packet of type "ok".
            responseXmlDocument.DocumentElement.AppendChild(getMsisdnListForTCKN);
            return responseXmlDocument;
        }

        /// <summary>
        /// Builds an "ok" packet with a single sessionId child; nodeOpenSession is not read.
        /// </summary>
        protected XmlDocument XmlOpenSession(XmlNode nodeOpenSession, string sessionId)
        {
            XmlDocument responseXmlDocument = GetResponsePacket();

            XmlElement session = responseXmlDocument.CreateElement("sessionId");
            session.InnerText = sessionId.ToString();
            responseXmlDocument.DocumentElement.AppendChild(session);

            return responseXmlDocument;
        }

        private XmlNode GetXmlNode(XmlNode source, string xpath, bool isMustExist)
        {
            return GetXmlNode(source, new string[] { xpath }, isMustExist);
        }
        /// <summary>
        /// Tries each path in order and returns the first match. If none match and isMustExist is
        /// true, it throws XmlNodeMissing with all paths joined by ", ". Otherwise it returns null.
        /// </summary>
        private XmlNode GetXmlNode(XmlNode source, IEnumerable<string> xpath, bool isMustExist)
        {
            foreach (var path in xpath)
            {
                XmlNode foundNode = source.SelectSingleNode(path);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }
            if (isMustExist)
            {
                throw new ZenneNia.API.APIException(APIError.XmlNodeMissing, string.Format("node '{0}' not exist.", string.Join(", ", xpath)));
            }
            return null;
        }
        /// <summary>
        /// Success packets use the type "ok".
        /// </summary>
        protected XmlDocument GetResponsePacket()
        {
            return GetResponsePacket("ok");
        }
        /// <summary>
        /// Creates a document whose root is a packet with version "1.0" and the given type
        /// attribute, and no XML declaration.
        /// </summary>
        protected XmlDocument GetResponsePacket(string type)
        {
            XmlDocument responseXmlDocument = new XmlDocument();
            XmlElement packet = responseXmlDocument.CreateElement("packet");
            XmlAttribute version = responseXmlDocument.CreateAttribute("version");
            version.InnerText = "1.0";
            packet.Attributes.Append(version);
            XmlAttribute typeAttribute = responseXmlDocument.CreateAttribute("type");
            typeAttribute.InnerText = type;
            packet.Attributes.Append(typeAttribute);
            responseXmlDocument.AppendChild(packet);
            return responseXmlDocument;
        }
        /// <summary>
        /// Error packets use the type "error" and hold one error child built from the exception.
        /// </summary>
        private XmlDocument GetResponsePacket(ZenneNia.API.APIException exception)
        {
            XmlDocument doc = GetResponseHeader("error");
            XmlNode error = GetErrorNode(exception, doc);
            doc.DocumentElement.AppendChild(error);
            return doc;
        }
        /// <summary>
        /// Builds the same root packet as GetResponsePacket(string).
        /// </summary>
        protected XmlDocument GetResponseHeader(string type)
        {
            XmlDocument responseXmlDocument = new XmlDocument();
            XmlElement packet = responseXmlDocument.CreateElement("packet");
            XmlAttribute version = responseXmlDocument.CreateAttribute("version");
            version.InnerText = "1.0";
            packet.Attributes.Append(version);
            XmlAttribute typeAttribute = responseXmlDocument.CreateAttribute("type");
            typeAttribute.InnerText = type;
            packet.Attributes.Append(typeAttribute);
            responseXmlDocument.AppendChild(packet);
            return responseXmlDocument;
        }

        /// <summary>
        /// Exceptions that are not APIException get APIError.Unknown. The numeric code is padded to
        /// three digits (5 becomes "005", 1234 stays "1234"), and the description is the exception
        /// message.
        /// </summary>
        public XmlNode GetErrorNode(Exception exception, XmlDocument xmlDocument)
        {
            APIError errorCode = APIError.Unknown;
            if (exception is ZenneNia.API.APIException)
            {
                errorCode = (exception as ZenneNia.API.APIException).ErrorCode;
            }

            XmlElement errorNode = xmlDocument.CreateElement("error");

            XmlElement code = xmlDocument.CreateElement("code");
            code.InnerText = ((int)errorCode).ToString("000");
            errorNode.AppendChild(code);

            XmlElement description = xmlDocument.CreateElement("description");
            description.InnerText = exception.Message;
            errorNode.AppendChild(description);

            return errorNode;
        }

        /// <summary>
        /// Builds a log record with the local current time and the result serialized by
        /// GetTcknResultXml, then persists it through Create.
        /// </summary>
        private void InsertDbLogForCaldetixSmart(int userId, string operation, string parameter, TCKNResult res)
        {
            ClsCaldetixSmartCapabilities caldetixSmart = new ClsCaldetixSmartCapabilities();
            caldetixSmart.UserId = userId;
            caldetixSmart.Operation = operation;
            caldetixSmart.Parameter = parameter;
            caldetixSmart.Result = GetTcknResultXml(res);
            caldetixSmart.QueryDate = DateTime.Now;
            caldetixSmart.Create();
        }
        /// <summary>
        /// Mirrors the response body layout but uses a "result" root. It returns OuterXml without a
        /// declaration, and a null result list gives an empty msisdnList.
        /// </summary>
        private string GetTcknResultXml(TCKNResult res)
        {
            XmlDocument responseXmlDocument = new XmlDocument();
            XmlElement result = responseXmlDocument.CreateElement("result");
            XmlElement errorCode = responseXmlDocument.CreateElement("errorCode");
            errorCode.InnerText = res.errorCode.ToString("000");
            result.AppendChild(errorCode);

            XmlElement errorDescription = responseXmlDocument.CreateElement("errorDescription");
            errorDescription.InnerText = res.errorDescription;
            result.AppendChild(errorDescription);

            XmlElement msisdnList = responseXmlDocument.CreateElement("msisdnList");
            if (res.resultCode != null)
            {
                foreach (object msisdn in res.resultCode)
                {
                    XmlElement xmlMsisdn = responseXmlDocument.CreateElement("msisdn");
                    xmlMsisdn.InnerText = msisdn.ToString();
                    msisdnList.AppendChild(xmlMsisdn);
                }
            }
            result.AppendChild(msisdnList);

            responseXmlDocument.AppendChild(result);
            return responseXmlDocument.OuterXml;
        }
    }
}
