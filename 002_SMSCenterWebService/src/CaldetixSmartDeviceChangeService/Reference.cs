namespace SMSCenterWebService.CaldetixSmartDeviceChangeService {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", ConfigurationName="CaldetixSmartDeviceChangeService.udmServicePort")]
    public interface udmServicePort {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QueryByDeviceAttrNo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QueryByDeviceAttrNoResponse UDM_QueryByDeviceAttrNo(SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QueryByDeviceAttrNoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QueryByTAC", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QueryByTACResponse UDM_QueryByTAC(SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QueryByTACRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QuerywithMSISDN_Device" +
            "ChangebyDate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QuerywithMSISDN_DeviceChangebyDateResponse UDM_QuerywithMSISDN_DeviceChangebyDate(SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QuerywithMSISDN_DeviceChangebyDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QueryByIMEI", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QueryByIMEIResponse UDM_QueryByIMEI(SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QueryByIMEIRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QuerybyIMEI_YESNO", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QuerybyIMEI_YESNOResponse UDM_QuerybyIMEI_YESNO(SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QuerybyIMEI_YESNORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://sdp.ralrovan.com.tr/services/action/UDMQuery/UDM_QueryByMSISDN", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QueryByMSISDNResponse UDM_QueryByMSISDN(SMSCenterWebService.CaldetixSmartDeviceChangeService.UDM_QueryByMSISDNRequest request);
    }
}
