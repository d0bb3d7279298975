/*
 * Exposes a set of lookups keyed by MSISDN or TCKN in two ways, both backed by CaldetixSmartAPI
 * and both returning the data-contract result types declared at the top. The page class reads an
 * XML payload from the "data" form field or the raw request body, logs it with the caller's
 * address, and hands it to ExecuteXmlRequest; it then writes the returned document back as XML.
 * The service class implements ICaldetixSmart: openSession returns a session Guid, and every other
 * operation takes that Guid. Each of these operations validates the session first and then
 * forwards the request, with the resolved UserId, to one lazily created static API instance.
 */
using System;
using ZenneNia.API;
using System.IO;
namespace SMSCenterWebService.CaldetixSmart
{
    /// <summary>
    /// Returned by confirmMsisdnTckn. When an APIException is caught, only errorCode (-1) and
    /// errorDescription are filled, so resultCode keeps its default of 0.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ConfirmMsisdnTcknResult
    {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int errorCode
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string errorDescription
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long resultCode
        {
            get;
            set;
        }

    }
    /// <summary>
    /// Returned by getDeviceChangeInfo. On the error path deviceChange and operationalResult stay
    /// null, so callers must check errorCode before reading them.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class DeviceChangeResult
    {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceChange[] deviceChange
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public OperationalResult operationalResult
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int errorCode
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string errorDescription
        {
            get;
            set;
        }

    }
    /// <summary>
    /// One element of DeviceChangeResult.deviceChange, pairing a numeric MSISDN with an integer
    /// status as supplied by the API layer.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class DeviceChange
    {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long msisdn
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int status
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Shared by DeviceChangeResult and DeviceQueryResult to carry the operation-level code and
    /// text, separately from their errorCode and errorDescription fields.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class OperationalResult
    {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long resultCode
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string resultDescription
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Returned by getMsisdnListForTCKN. resultCode is typed object[], so the element types the API
    /// puts in it decide what the serializer has to emit.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class TCKNResult
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int errorCode
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string errorDescription
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public object[] resultCode
        {
            get;
            set;
        }

    }
    /// <summary>
    /// Returned by getMsisdnSegment; unlike the other results, its resultCode is a plain string.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class MsisdnSegmentResult
    {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int errorCode
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string errorDescription
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string resultCode
        {
            get;
            set;
        }

    }
    /// <summary>
    /// Has no errorCode field, so failures are reported through retCode set to the string "-1" and
    /// through retDesc instead. Callers of getSimCardChangeInfo therefore have to test retCode on
    /// each element.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class SimCardChangeResult
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string acttype
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string coid
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string lastactdate
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string lastimsichangedate
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string msisdn
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int oprid
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string portin
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string retCode
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string retDesc
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Returned by getUDMByMSISDN. It uses the same error convention as the others: errorCode -1
    /// with null resultInfo and operationalResult when an APIException is caught.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class DeviceQueryResult
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceQueryResultInfo[] resultInfo
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public OperationalResult operationalResult
        {
            get;
            set;
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public int errorCode
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string errorDescription
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The members carry a "Field" suffix, and because DataMember has no Name set, those suffixed
    /// names are also the element names on the wire.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class DeviceQueryResultInfo
    {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long msisdnField
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceInfo[] deviceInfoField
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceAttribute[] deviceAttributeField
        {
            get;
            set;
        }
    }

    [System.Runtime.Serialization.DataContractAttribute()]
    public class DeviceInfo
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string imei
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string deviceBrand
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string deviceModel
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime date
        {
            get;
            set;
        }
    }

    [System.Runtime.Serialization.DataContractAttribute()]
    public class DeviceAttribute
    {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string imei
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long deviceAttributeId
        {
            get;
            set;
        }

        /// <summary>
        /// Paired with deviceAttributeId as a separate serialized member. DataContractSerializer
        /// gives the Specified suffix no special meaning, so both values are always emitted and
        /// consumers must read the flag themselves.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool deviceAttributeIdSpecified
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string deviceAttribute
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long deviceAttributeValueId
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool deviceAttributeValueIdSpecified
        {
            get;
            set;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string deviceAttributeValue
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Plain HTTP entry point for XML requests. It bypasses the session Guid flow and leaves
    /// authorization to ExecuteXmlRequest, which receives the client address.
    /// </summary>
    public class CaldetixSmart1 : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string postedXml;
            // The form field takes precedence. A body is read only when no "data" field was
            // posted, and an empty body yields an empty string rather than null.
            if (Request.Form["data"] != null)
                postedXml = Request.Form["data"];
            else
            {
                // Disposing the reader also closes Request.InputStream, which is acceptable here
                // because the body is read only once.
                using (StreamReader sr = new StreamReader(Request.InputStream))
                {
                    postedXml = sr.ReadToEnd();
                }
            }

            // The raw payload is logged before ExecuteXmlRequest runs, so requests that later fail
            // parsing or authorization are still recorded together with their client IP.
            SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("TCELLSMART getMsisdnListForTCKN clientIp {0},  postedXml {1}", Request.UserHostAddress, postedXml);
            CaldetixSmartAPI api = new CaldetixSmartAPI();
            var result = api.ExecuteXmlRequest(postedXml, Request.UserHostAddress);

            // The content type is set before Save starts writing the body to
            // Response.OutputStream.
            Response.ContentType = "text/xml";
            result.Save(Response.OutputStream);

        }
    }
    public class CaldetixSmart : ICaldetixSmart
    {
        /// <summary>
        /// Shared by every CaldetixSmart instance and every request. It is created on the first
        /// access through Api, not at type initialization.
        /// </summary>
        protected static CaldetixSmartAPI m_Api;
        public static CaldetixSmartAPI Api
        {
            get
            {
                if (m_Api == null)
                {
                    m_Api = new CaldetixSmartAPI();

                }
                return m_Api;
            }
        }

        /// <summary>
        /// Reads the caller's address from the current WCF OperationContext. It is therefore only
        /// usable while a service operation is executing, where that context is non-null.
        /// </summary>
        string ClientIp
        {
            get
            {
                return ((System.ServiceModel.Channels.RemoteEndpointMessageProperty)System.ServiceModel.OperationContext.Current.IncomingMessageProperties[System.ServiceModel.Channels.RemoteEndpointMessageProperty.Name]).Address;

            }
        }

        #region ICaldetixSmart Members

        /// <summary>
        /// Passes true plus the client IP to the credential overload of ValidateAuthorization and
        /// returns the SessionId of the response. No APIException is caught here, unlike in the
        /// other operations, so a failed login propagates out of the call.
        /// </summary>
        public Guid openSession(string username, string password)
        {
            return Api.ValidateAuthorization(username, password, true, ClientIp).SessionId;
           
        }

        /// <summary>
        /// Every data operation follows the same two steps: it validates the session Guid to get an
        /// AuthResponse, then calls the API with authResult.UserId. Only APIException is converted
        /// into an errorCode of -1 with its message; other exceptions propagate.
        /// </summary>
        public TCKNResult getMsisdnListForTCKN(Guid sessionId, long tckno)
        {
            try
            {
                SMSCenter.Authorizes.AuthResponse authResult = Api.ValidateAuthorization(sessionId);
                return Api.GetMsisdnListForTCKN(tckno, authResult.UserId);
            }
            catch (APIException ex)
            {

                return new TCKNResult { errorCode = -1, errorDescription = ex.Message };
            }
        }

        /// <summary>
        /// The msisdn is passed on as a string without any parsing or validation here.
        /// </summary>
        public MsisdnSegmentResult getMsisdnSegment(Guid sessionId, string msisdn)
        {
            try
            {
                SMSCenter.Authorizes.AuthResponse authResult = Api.ValidateAuthorization(sessionId);
                return Api.GetMsisdnSegment(msisdn, authResult.UserId);
            }
            catch (APIException ex)
            {

                return new MsisdnSegmentResult { errorCode = -1, errorDescription = ex.Message };
            }
        }

        /// <summary>
        /// The array return type means an error becomes a one-element array whose retCode is "-1",
        /// so callers cannot tell failure from data by array length alone.
        /// </summary>
        public SimCardChangeResult[] getSimCardChangeInfo(Guid sessionId, string msisdn, DateTime trustedDate)
        {
            try
            {
                SMSCenter.Authorizes.AuthResponse authResult = Api.ValidateAuthorization(sessionId);
                return Api.GetSimCardChangeInfo(msisdn, trustedDate, authResult.UserId);
            }
            catch (APIException ex)
            {

                return new[] { new SimCardChangeResult { retCode = "-1", retDesc = ex.Message } };
            }
        }

        /// <summary>
        /// trustedDate is forwarded unchanged to GetDeviceChangeInfo together with the msisdn
        /// string.
        /// </summary>
        public DeviceChangeResult getDeviceChangeInfo(Guid sessionId, string msisdn, DateTime trustedDate)
        {
            try
            {
                SMSCenter.Authorizes.AuthResponse authResult = Api.ValidateAuthorization(sessionId);
                return Api.GetDeviceChangeInfo(msisdn, trustedDate, authResult.UserId);
            }
            catch (APIException ex)
            {

                return new DeviceChangeResult { errorCode = -1, errorDescription = ex.Message };
            }
        }

        /// <summary>
        /// Both identifiers, the msisdn string and the numeric tckno, are forwarded together for
        /// the API to check against each other.
        /// </summary>
        public ConfirmMsisdnTcknResult confirmMsisdnTckn(Guid sessionId, string msisdn, long tckno)
        {
            try
            {
                SMSCenter.Authorizes.AuthResponse authResult = Api.ValidateAuthorization(sessionId);
                return Api.ConfirmMsisdnTckn(msisdn, tckno, authResult.UserId);
            }
            catch (APIException ex)
            {

                return new ConfirmMsisdnTcknResult { errorCode = -1, errorDescription = ex.Message };
            }
        }
        /// <summary>
        /// Takes several numeric MSISDNs in one call and forwards them with the history flag. Note
        /// that the API method keeps the lower-case getUDMByMSISDN name of the operation.
        /// </summary>
        public DeviceQueryResult getUDMByMSISDN(Guid sessionId, long[] msisdn, bool history)
        {

            try
            {
                SMSCenter.Authorizes.AuthResponse authResult = Api.ValidateAuthorization(sessionId);
                return Api.getUDMByMSISDN(msisdn, history, authResult.UserId);
            }
            catch (APIException ex)
            {

                return new DeviceQueryResult { errorCode = -1, errorDescription = ex.Message };
            }
        }

        #endregion
    }
}
