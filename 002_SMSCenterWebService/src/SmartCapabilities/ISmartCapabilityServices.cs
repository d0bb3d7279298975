/*
 * Declares a WCF contract that opens a session, then looks up device brand and model by an Int64
 * msisdn. DeviceBrandModelResponse is declared here with no data members.
 */
using System;
using System.ServiceModel;

namespace SMSCenterWebService.SmartCapabilities
{
    [ServiceContract]
    public interface ISmartCapabilityServices
    {
        [OperationContract]
        Guid openSession(String username, String password);

        [OperationContract]
        DeviceBrandModelResponse GetDeviceBrandModel(Guid sessionId, Int64 msisdn);
    }

    [System.Runtime.Serialization.DataContract]
    public class DeviceBrandModelResponse
    {
    }
}
