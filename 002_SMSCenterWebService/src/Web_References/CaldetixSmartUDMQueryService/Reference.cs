namespace SMSCenterWebService.CaldetixSmartUDMQueryService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", ConfigurationName="CaldetixSmartUDMQueryService.udmServicePort")]
    public interface udmServicePort {
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QueryByDeviceAttrNo", ReplyAction="*")]
        UDM_QueryByDeviceAttrNoResponse UDM_QueryByDeviceAttrNo(UDM_QueryByDeviceAttrNoRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QueryByTAC", ReplyAction="*")]
        UDM_QueryByTACResponse UDM_QueryByTAC(UDM_QueryByTACRequest request);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QuerywithMSISDN_DeviceChangebyDate", ReplyAction="*")]
        UDM_QuerywithMSISDN_DeviceChangebyDateResponse UDM_QuerywithMSISDN_DeviceChangebyDate(UDM_QuerywithMSISDN_DeviceChangebyDateRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QueryByIMEI", ReplyAction="*")]
        UDM_QueryByIMEIResponse UDM_QueryByIMEI(UDM_QueryByIMEIRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QuerybyIMEI_YESNO", ReplyAction="*")]
        UDM_QuerybyIMEI_YESNOResponse UDM_QuerybyIMEI_YESNO(UDM_QuerybyIMEI_YESNORequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QueryByMSISDN", ReplyAction="*")]
        UDM_QueryByMSISDNResponse UDM_QueryByMSISDN(UDM_QueryByMSISDNRequest request);
    }
}
