/*
 * Declares a WCF contract with one operation that receives variant, transaction, MSISDN and status
 * strings and returns an int.
 */
using System;
using System.ServiceModel;

namespace SMSCenterWebService.IncomingServices.Ralrovan
{
    [ServiceContract]
    public interface IAsyncRespServer
    {
        [OperationContract]
        int sendServiceBoosterAsyncResponse(String variantId, String transactionId, String MSISDN, String status);
    }
}
