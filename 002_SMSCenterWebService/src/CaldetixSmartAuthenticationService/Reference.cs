namespace SMSCenterWebService.CaldetixSmartAuthenticationService {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CaldetixSmartAuthenticationService.Authentication", Namespace="urn:SPGW")]
    public interface Authentication {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://spgw.ralrovan.com.tr/service/createsession", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true, Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="sessionId")]
        string createSession(string spId, string serviceVariantId, string password);

        [System.ServiceModel.OperationContractAttribute(Action="http://spgw.ralrovan.com.tr/service/createsession", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSCenterWebService.CaldetixSmartAuthenticationService.createSessionResponse1 createSession1(SMSCenterWebService.CaldetixSmartAuthenticationService.createSessionRequest1 request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="createSession", WrapperNamespace="urn:SPGW", IsWrapped=true)]
    public partial class createSessionRequest1 {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="createSessionResponse", WrapperNamespace="urn:SPGW", IsWrapped=true)]
    public partial class createSessionResponse1 {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AuthenticationClient : System.ServiceModel.ClientBase<SMSCenterWebService.CaldetixSmartAuthenticationService.Authentication>, SMSCenterWebService.CaldetixSmartAuthenticationService.Authentication {
        
        public AuthenticationClient() {
        }
        
        public AuthenticationClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AuthenticationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string createSession(string spId, string serviceVariantId, string password) {
            return base.Channel.createSession(spId, serviceVariantId, password);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SMSCenterWebService.CaldetixSmartAuthenticationService.createSessionResponse1 createSession1(SMSCenterWebService.CaldetixSmartAuthenticationService.createSessionRequest1 request) {
            return base.Channel.createSession1(request);
        }
    }
  }
