namespace SMSCenterWebService.IncomingServices.Ralrovan {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public enum versionType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.10.0")]
        Item5100,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.8.0")]
        Item580,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.6.0")]
        Item560,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.5.0")]
        Item550,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.3.0")]
        Item530,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(genericVASPRequestType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(genericRSReqType))]
    [System.Web.Services.WebServiceBindingAttribute(Name="DeliveryReportBinding", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1" +
        "-5")]
    public interface IDeliveryReportBinding {
        TransactionID TransactionIDValue { get; set; }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("TransactionIDValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.WebMethodAttribute()]
        [return: System.Xml.Serialization.XmlElementAttribute("DeliveryReportRsp", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
        genericResponseType DeliveryReport([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")] deliveryReportReqType DeliveryReportReq);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public enum messageClassType {
        
        /// <remarks/>
        Personal,
        
        /// <remarks/>
        Informational,
        
        /// <remarks/>
        Advertisement,
        
        /// <remarks/>
        Auto,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public enum priorityType {
        
        /// <remarks/>
        Normal,
        
        /// <remarks/>
        High,
        
        /// <remarks/>
        Low,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false, Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public enum ItemsChoiceType {
        
        /// <remarks/>
        Bcc,
        
        /// <remarks/>
        Cc,
        
        /// <remarks/>
        To,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public enum chargedPartyType {
        
        /// <remarks/>
        Sender,
        
        /// <remarks/>
        Recipient,
        
        /// <remarks/>
        Both,
        
        /// <remarks/>
        Neither,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public enum mmDeliveryStatusType {
        
        /// <remarks/>
        Expired,
        
        /// <remarks/>
        Retrieved,
        
        /// <remarks/>
        Rejected,
        
        /// <remarks/>
        Indeterminate,
        
        /// <remarks/>
        Forwarded,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public enum mmReadStatusType {
        
        /// <remarks/>
        Indeterminate,
        
        /// <remarks/>
        Read,
        
        /// <remarks/>
        Deleted,
    }
}
