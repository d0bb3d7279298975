namespace SMSCenterWebService.CaldetixSmartSegmentService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void getCoporateTypeCompletedEventHandler(object sender, getCoporateTypeCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="toskaServiceMsisdnCorporateWsSoapBinding", Namespace="http://toska.ralrovan.com.tr/")]
    public partial class toskaServiceMsisdnCorporateWs : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private token tokenValueField;
        
        /// <remarks/>
        public toskaServiceMsisdnCorporateWs() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["CaldetixSmartSegmentServiceUrl"];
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://toska.ralrovan.com.tr/getCoporateType", RequestNamespace="http://toska.ralrovan.com.tr/", ResponseNamespace="http://toska.ralrovan.com.tr/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MsisdnCorporateResult getCoporateType(string msisdn) {
            object[] results = this.Invoke("getCoporateType", new object[] {
                        msisdn});
            return ((MsisdnCorporateResult)(results[0]));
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
    public partial class MsisdnCorporateResult {
        
        /// <remarks/>
        public int errorCode;
        
        /// <remarks/>
        public string errorDescription;
        
        /// <remarks/>
        public string resultCode;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class getCoporateTypeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal getCoporateTypeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public MsisdnCorporateResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((MsisdnCorporateResult)(this.results[0]));
            }
        }
    }
}
