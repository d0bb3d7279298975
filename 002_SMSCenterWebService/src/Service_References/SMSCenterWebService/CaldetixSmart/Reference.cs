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
  }
