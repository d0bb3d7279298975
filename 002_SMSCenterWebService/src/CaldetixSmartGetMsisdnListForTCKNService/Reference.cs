namespace SMSCenterWebService.CaldetixSmartGetMsisdnListForTCKNService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getMsisdnListForTCKNCompletedEventHandler(object sender, getMsisdnListForTCKNCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="toskaServiceTCKNSearchWsSoapBinding", Namespace="http://toska.ralrovan.com.tr/")]
    public partial class toskaServiceTCKNSearchWs : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private token tokenValueField;
        
        /// <remarks/>
        public toskaServiceTCKNSearchWs() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["CaldetixSmartGetMsisdnListForTCKNServiceUrl"];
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://toska.ralrovan.com.tr/getMsisdnListForTCKN", RequestNamespace="http://toska.ralrovan.com.tr/", ResponseNamespace="http://toska.ralrovan.com.tr/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TCKNResult getMsisdnListForTCKN(long tckno, int maxCount) {
            object[] results = this.Invoke("getMsisdnListForTCKN", new object[] {
                        tckno,
                        maxCount});
            return ((TCKNResult)(results[0]));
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
    public partial class TCKNResult {
        
        /// <remarks/>
        public int errorCode;
        
        /// <remarks/>
        public string errorDescription;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("resultCode")]
        public object[] resultCode;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class getMsisdnListForTCKNCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal getMsisdnListForTCKNCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public TCKNResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((TCKNResult)(this.results[0]));
            }
        }
    }
}
