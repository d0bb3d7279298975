namespace SMSCenterWebService.CaldetixSmartSimCardChangeDateService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void paymentOTPGetSimcardChangeDateCompletedEventHandler(object sender, paymentOTPGetSimcardChangeDateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="getSimCardChangeDateSoapBinding", Namespace="http://payment.ralrovan.com.tr/")]
    public partial class getSimCardChangeDate : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private token tokenValueField;
        
        /// <remarks/>
        public getSimCardChangeDate() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["CaldetixSmartSimCardChangeDateServiceUrl"];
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://payment.ralrovan.com.tr/paymentOTPGetSimcardChangeDate", RequestNamespace="http://payment.ralrovan.com.tr/", ResponseNamespace="http://payment.ralrovan.com.tr/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OTPImsiChangeDateList paymentOTPGetSimcardChangeDate(string date, string msisdn) {
            object[] results = this.Invoke("paymentOTPGetSimcardChangeDate", new object[] {
                        date,
                        msisdn});
            return ((OTPImsiChangeDateList)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://payment.ralrovan.com.tr/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://payment.ralrovan.com.tr/", IsNullable=false)]
    public partial class token : System.Web.Services.Protocols.SoapHeader {
        
        /// <remarks/>
        public string sessionId;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://payment.ralrovan.com.tr/")]
    public partial class OTPImsiChangeDateList {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("otpList")]
        public OTPImsiChangeDate[] otpList;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://payment.ralrovan.com.tr/")]
    public partial class OTPImsiChangeDate {
        
        /// <remarks/>
        public string acttype;
        
        /// <remarks/>
        public string coid;
        
        /// <remarks/>
        public string lastactdate;
        
        /// <remarks/>
        public string lastimsichangedate;
        
        /// <remarks/>
        public string msisdn;
        
        /// <remarks/>
        public int oprid;
        
        /// <remarks/>
        public string retcode;
        
        /// <remarks/>
        public string retdesc;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class paymentOTPGetSimcardChangeDateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal paymentOTPGetSimcardChangeDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OTPImsiChangeDateList Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OTPImsiChangeDateList)(this.results[0]));
            }
        }
    }
}
