namespace SMSCenterWebService.CaldetixSmartConfirmTcknService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void confirmTcknMsisdnCompletedEventHandler(object sender, confirmTcknMsisdnCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="toskaSecureMernisOperationsWsSoapBinding", Namespace="http://toska.ralrovan.com.tr/")]
    public partial class toskaSecureMernisOperationsWs : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private token tokenValueField;
        
        /// <remarks/>
        public toskaSecureMernisOperationsWs() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["CaldetixSmartConfirmTcknServiceUrl"];
        }
        
        public token tokenValue {
            get {
                return this.tokenValueField;
            }
            set {
                this.tokenValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("tokenValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://toska.ralrovan.com.tr/confirmTcknMsisdn", RequestNamespace="http://toska.ralrovan.com.tr/", ResponseNamespace="http://toska.ralrovan.com.tr/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Result confirmTcknMsisdn(long tckno, long msisdn) {
            object[] results = this.Invoke("confirmTcknMsisdn", new object[] {
                        tckno,
                        msisdn});
            return ((Result)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://toska.ralrovan.com.tr/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://toska.ralrovan.com.tr/", IsNullable=false)]
    public partial class token : System.Web.Services.Protocols.SoapHeader {
        
        /// <remarks/>
        public string sessionId;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://toska.ralrovan.com.tr/")]
    public partial class Result {
        
        /// <remarks/>
        public int errorCode;
        
        /// <remarks/>
        public string errorDescription;
        
        /// <remarks/>
        public long resultCode;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class confirmTcknMsisdnCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal confirmTcknMsisdnCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public Result Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Result)(this.results[0]));
            }
        }
    }
}
