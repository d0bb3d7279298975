/*
 * SOAP client that forwards one incoming message to a user's receiver web service at the URL given
 * per instance. The dispatchers use it for .asmx or .php receiver URLs when the user's receiver
 * version is not "2". A SOAP fault or transport error thrown by Invoke reaches the dispatcher,
 * which logs it and rolls back the stored message.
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
    [System.Web.Services.WebServiceBindingAttribute(Name="ReceiverSoap", Namespace="http://tempuri.org/")]
    public class ReceiverService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <remarks/>
        public ReceiverService(string url) {
            // The endpoint is fixed at construction, so each receiver URL needs its own instance.
            this.Url = url;
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/NewIncomingMessage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void NewIncomingMessage(System.DateTime receiveDate, string from, string to, string message) {
            // The array order must match the method's parameter order, because Invoke serialises
            // the values by position into the wrapped request element.
            this.Invoke("NewIncomingMessage", new object[] {
                        receiveDate,
                        from,
                        to,
                        message});
        }
    }
}
