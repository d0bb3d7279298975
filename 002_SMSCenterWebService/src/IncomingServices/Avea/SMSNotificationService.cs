using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System;

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
[System.Web.Services.WebServiceBindingAttribute(Name="PimsSoap11", Namespace="http://www.avea.com.tr/pims-partner/schema/smsNotification")]
public interface IPimsSoap11 {
    
    [System.Web.Services.WebMethodAttribute()]
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("NotifySmsDeliveryReportResponse", Namespace="http://www.avea.com.tr/pims-partner/schema/smsNotification")]
    NotifySmsDeliveryReportResponse NotifySmsDeliveryReport(
                [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.avea.com.tr/pims-partner/schema/smsNotification")] 
                NotifySmsDeliveryReportRequest NotifySmsDeliveryReportRequest);
    
    [System.Web.Services.WebMethodAttribute()]
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
    [return: System.Xml.Serialization.XmlElementAttribute("NotifySmsReceptionResponse", Namespace="http://www.avea.com.tr/pims-partner/schema/smsNotification")]
    NotifySmsReceptionResponse NotifySmsReception(
                [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.avea.com.tr/pims-partner/schema/smsNotification")] 
                NotifySmsReceptionRequest NotifySmsReceptionRequest);
}

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.avea.com.tr/pims-partner/schema/smsNotification")]
public enum SmsDeliveryStatus {
    
    /// <remarks/>
    Delivered,
    
    /// <remarks/>
    DeliveryUncertain,
    
    /// <remarks/>
    DeliveryImpossible,
    
    /// <remarks/>
    MessageWaiting,
}

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.avea.com.tr/pims-partner/schema/smsNotification")]
public enum SmsNotificationServiceResultCode {
    
    /// <remarks/>
    OK,
    
    /// <remarks/>
    FAILED,
}
