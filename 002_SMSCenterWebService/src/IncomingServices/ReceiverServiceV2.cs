/*
 * SOAP client for the second receiver contract, which adds the stored message id and the source
 * channel to the four fields of ReceiverService. The dispatchers choose it only when the user's
 * receiver version is exactly "2" and the URL ends in .asmx or .php. Exceptions from Invoke
 * propagate to the dispatcher, which logs them and rolls back the saved message.
 */
namespace SMSCenterWebService.IncomingServices {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ReceiverSoapV2", Namespace="http://tempuri.org/")]
    public class ReceiverServiceV2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <remarks/>
        public ReceiverServiceV2(string url) {
            // The endpoint is set once here and used by every call on this instance.
            this.Url = url;
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/NewIncomingMessageV2", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void NewIncomingMessageV2(System.DateTime receiveDate, string from, string to, string message, string messageId, string fromOperator)
        {
            // The values are serialised by position, so the array must keep the method's parameter
            // order; the dispatchers pass the message id as a string and the channel name as
            // fromOperator.
            this.Invoke("NewIncomingMessageV2", new object[] {
                        receiveDate,
                        from,
                        to,
                        message,
                        messageId,
                        fromOperator});
        }
    }
}
