using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace SMSCenterWebService.IncomingServices.Ralrovan
{
    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "AsyncRespServerPortBinding", Namespace = "http://sim.ralrovanteknoloji.com.tr/")]
    [WebService(Namespace = "http://spplatformproviderreports.kktcell.com")]
    [SoapDocumentService(RoutingStyle = SoapServiceRoutingStyle.RequestElement)]
    public class AsyncRespServer : WebService
    {
        [SoapDocumentMethod("http://sdp.ralrovan.com.tr/services/action/ServiceBoosterOutBound/sendServiceBoosterAsyncResponse", RequestNamespace = "http://sim.ralrovanteknoloji.com.tr/", ResponseNamespace = "http://sim.ralrovanteknoloji.com.tr/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [WebMethod]
        [return: XmlElementAttribute("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int sendServiceBoosterAsyncResponse(string status, string transactionId, string MSISDN, string variantId)
        {
            try
            {
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("CALDETIX_SIM_INTERACTIVE variantId:'{0}', transactionId:'{1}', MSISDN:'{2}', status:'{3}'", variantId, transactionId, MSISDN, status);
                var _detail = SMSCenter.MainSystem.Context.DbJobCommander.InteractiveMessage.Recipient_ReadByTransactionId(transactionId,"");
                _detail.MessageStatus = status;
                var _affected = SMSCenter.MainSystem.Context.DbJobCommander.InteractiveMessage.Recipient_Update(_detail);
                
                if (_affected == 0)
                {
                    SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("CALDETIX_SIM_INTERACTIVE_AFFECTED_0 variantId:'{0}', transactionId:'{1}', MSISDN:'{2}', status:'{3}'", variantId, transactionId, MSISDN, status);
                }
                return _affected;
                
            }
            catch (Exception ex)
            {
                SMSCenter.MainSystem.Context.LogWebServiceError("CALDETIX_SIM_INTERACTIVE_STATUS_ERROR", ex);

                return -1;
            }

        }

    }
}
