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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class token {
        
        public string sessionId;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class Header {
        
        public string userId;
        
        public string transactionId;
        
        public System.DateTime transactionDate;
        
        public string operationName;
        
        public string application;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class OperationalResult {
        
        public long resultCode;
        
        public string resultDescription;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class DeviceChangeByDateInput {
        
        public Header header;
        
        [System.Xml.Serialization.XmlElementAttribute("msisdn")]
        public long[] msisdn;
        
        public System.DateTime time;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class DeviceChangeByDateOutput {
        
        public OperationalResult result;
        
        [System.Xml.Serialization.XmlElementAttribute("deviceChange")]
        public DeviceChange[] deviceChange;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class DeviceChange {
        
        public long msisdn;
        
        public int status;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class QueryByMsisdnInput {
        
        [System.Xml.Serialization.XmlElementAttribute("msisdn")]
        public long[] msisdn;
        
        public bool history;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class QueryByMsisdnOutput {
        
        public OperationalResult result;
        
        [System.Xml.Serialization.XmlElementAttribute("deviceQueryResult")]
        public DeviceQueryResult[] deviceQueryResult;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class DeviceQueryResult {
        
        public long msisdn;
        
        [System.Xml.Serialization.XmlElementAttribute("deviceAttribute")]
        public DeviceAttribute[] deviceAttribute;
        
        [System.Xml.Serialization.XmlElementAttribute("deviceInfo")]
        public DeviceInfo[] deviceInfo;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class DeviceAttribute {
        
        public long deviceAttributeId;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool deviceAttributeIdSpecified;
        
        public string deviceAttribute;
        
        public long deviceAttributeValueId;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool deviceAttributeValueIdSpecified;
        
        public string deviceAttributeValue;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class DeviceInfo {
        
        public string imei;
        
        public string deviceBrand;
        
        public string deviceModel;
        
        public System.DateTime date;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class QueryByDeviceAttrNoInput {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class QueryByDeviceAttrNoOutput {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class QueryByTACInput {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class QueryByTACOutput {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class QueryByIMEIInput {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class QueryByIMEIOutput {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class QuerybyIMEIYESNOInput {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
    public partial class QuerybyIMEIYESNOOutput {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QueryByDeviceAttrNoRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
        public token token;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QueryByDeviceAttrNoRequest", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public QueryByDeviceAttrNoInput UDM_QueryByDeviceAttrNoRequest1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QueryByDeviceAttrNoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QueryByDeviceAttrNoResponse", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public QueryByDeviceAttrNoOutput UDM_QueryByDeviceAttrNoResponse1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QueryByTACRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
        public token token;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QueryByTACRequest", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public QueryByTACInput UDM_QueryByTACRequest1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QueryByTACResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QueryByTACResponse", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public QueryByTACOutput UDM_QueryByTACResponse1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QuerywithMSISDN_DeviceChangebyDateRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
        public token token;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QuerywithMSISDN_DeviceChangebyDateRequest", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public DeviceChangeByDateInput UDM_QuerywithMSISDN_DeviceChangebyDateRequest1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QuerywithMSISDN_DeviceChangebyDateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QuerywithMSISDN_DeviceChangebyDateResponse", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public DeviceChangeByDateOutput UDM_QuerywithMSISDN_DeviceChangebyDateResponse1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QueryByIMEIRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
        public token token;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QueryByIMEIRequest", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public QueryByIMEIInput UDM_QueryByIMEIRequest1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QueryByIMEIResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QueryByIMEIResponse", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public QueryByIMEIOutput UDM_QueryByIMEIResponse1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QuerybyIMEI_YESNORequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
        public token token;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QuerybyIMEI_YESNORequest", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public QuerybyIMEIYESNOInput UDM_QuerybyIMEI_YESNORequest1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QuerybyIMEI_YESNOResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QuerybyIMEI_YESNOResponse", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public QuerybyIMEIYESNOOutput UDM_QuerybyIMEI_YESNOResponse1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QueryByMSISDNRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas")]
        public token token;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QueryByMSISDNRequest", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public QueryByMsisdnInput UDM_QueryByMSISDNRequest1;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UDM_QueryByMSISDNResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UDM_QueryByMSISDNResponse", Namespace="http://www.ralrovanteknoloji.com/UdmService/schemas", Order=0)]
        public QueryByMsisdnOutput UDM_QueryByMSISDNResponse1;
    }
}
