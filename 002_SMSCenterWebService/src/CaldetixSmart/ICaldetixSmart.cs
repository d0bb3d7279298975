/*
 * Declares a WCF contract for subscriber lookups. openSession yields a Guid, and each query takes
 * that sessionId plus a String msisdn, an Int64 tckno, or both.
 */
using System;
using System.ServiceModel;

namespace SMSCenterWebService.CaldetixSmart
{
    [ServiceContract]
    public interface ICaldetixSmart
    {
        [OperationContract]
        Guid openSession(String username, String password);

        [OperationContract]
        TCKNResult getMsisdnListForTCKN(Guid sessionId, Int64 tckno);

        [OperationContract]
        MsisdnSegmentResult getMsisdnSegment(Guid sessionId, String msisdn);

        /// <summary>
        /// getSimCardChangeInfo returns an array of results, while the device-change query with the
        /// same inputs returns a single result.
        /// </summary>
        [OperationContract]
        SimCardChangeResult[] getSimCardChangeInfo(Guid sessionId, String msisdn, DateTime trustedDate);

        [OperationContract]
        DeviceChangeResult getDeviceChangeInfo(Guid sessionId, String msisdn, DateTime trustedDate);

        [OperationContract]
        ConfirmMsisdnTcknResult confirmMsisdnTckn(Guid sessionId, String msisdn, Int64 tckno);

        /// <summary>
        /// Unlike the other queries, this takes an Int64[] of numbers rather than one String
        /// msisdn, plus a history flag.
        /// </summary>
        [OperationContract]
        DeviceQueryResult getUDMByMSISDN(Guid sessionId, Int64[] msisdn, bool history);
    }
}
