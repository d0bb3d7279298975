namespace SMSCenterWebService.CaldetixSimInteraktifService {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CaldetixSimInteraktifService.TSO_SEND_SERVICE_REQ", Namespace="http://sdp.ralrovan.com.tr/wsdl/generated")]
    public interface TSO_SEND_SERVICE_REQ {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/ServiceBoosterInbound/ServiceBoosterI" +
            "nbound", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSCenterWebService.CaldetixSimInteraktifService.ServiceBoosterInboundResponse ServiceBoosterInbound(SMSCenterWebService.CaldetixSimInteraktifService.ServiceBoosterInboundRequest request);
    }
    
    public partial class ServiceBoosterInboundRequest {
    }
    
    public partial class ServiceBoosterInboundResponse {
    }
}
