/*
 * Declares a WCF contract that opens a session, then makes one call mapping a SimInteraktifInput
 * to a SimInteraktifOutput. Both data contracts are declared here with no data members.
 */
using System;
using System.ServiceModel;

namespace SMSCenterWebService.CaldetixSimInteraktif
{
    [ServiceContract]
    public interface ICaldetixSimInteraktif
    {
        [OperationContract]
        Guid openSession(String username, String password);

        [OperationContract]
        SimInteraktifOutput callSimInteraktiveService(Guid sessionId, SimInteraktifInput input);
    }

    [System.Runtime.Serialization.DataContract]
    public class SimInteraktifInput
    {
    }

    [System.Runtime.Serialization.DataContract]
    public class SimInteraktifOutput
    {
    }
}
