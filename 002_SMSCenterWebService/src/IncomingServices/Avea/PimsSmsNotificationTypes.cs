using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("wsdl", "4.0.30319.1")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(AnonymousType = true, Namespace = "http://www.avea.com.tr/pims-partner/schema/smsNotification")]
public class NotifySmsDeliveryReportRequest
{
    private string sessionIdField;
    private string messageKeyField;
    private SmsDeliveryInformation deliveryInformationField;
    private NamedParam[] namedParamField;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string SessionId
    {
        get { return sessionIdField; }
        set { sessionIdField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string MessageKey
    {
        get { return messageKeyField; }
        set { messageKeyField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public SmsDeliveryInformation DeliveryInformation
    {
        get { return deliveryInformationField; }
        set { deliveryInformationField = value; }
    }

    [XmlElement("NamedParam", Form = XmlSchemaForm.Unqualified)]
    public NamedParam[] NamedParam
    {
        get { return namedParamField; }
        set { namedParamField = value; }
    }
}

[Serializable]
[GeneratedCode("wsdl", "4.0.30319.1")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.avea.com.tr/pims-partner/schema/smsNotification")]
public class SmsDeliveryInformation
{
    private Address addressField;
    private SmsDeliveryStatus smsDeliveryStatusField;
    private bool smsDeliveryStatusFieldSpecified;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public Address Address
    {
        get { return addressField; }
        set { addressField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public SmsDeliveryStatus SmsDeliveryStatus
    {
        get { return smsDeliveryStatusField; }
        set { smsDeliveryStatusField = value; }
    }

    [XmlIgnore]
    public bool SmsDeliveryStatusSpecified
    {
        get { return smsDeliveryStatusFieldSpecified; }
        set { smsDeliveryStatusFieldSpecified = value; }
    }
}

[Serializable]
[GeneratedCode("wsdl", "4.0.30319.1")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.avea.com.tr/pims/schema-common")]
public class Address
{
    private string msisdnField;
    private string asidField;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string Msisdn
    {
        get { return msisdnField; }
        set { msisdnField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string Asid
    {
        get { return asidField; }
        set { asidField = value; }
    }
}

[Serializable]
[GeneratedCode("wsdl", "4.0.30319.1")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.avea.com.tr/pims/schema-common")]
public class NamedParam
{
    private string keyField;
    private string valueField;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string Key
    {
        get { return keyField; }
        set { keyField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string Value
    {
        get { return valueField; }
        set { valueField = value; }
    }
}

[Serializable]
[GeneratedCode("wsdl", "4.0.30319.1")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(AnonymousType = true, Namespace = "http://www.avea.com.tr/pims-partner/schema/smsNotification")]
public class NotifySmsDeliveryReportResponse
{
    private SmsNotificationServiceResultCode resultCodeField;
    private bool resultCodeFieldSpecified;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public SmsNotificationServiceResultCode resultCode
    {
        get { return resultCodeField; }
        set { resultCodeField = value; }
    }

    [XmlIgnore]
    public bool resultCodeSpecified
    {
        get { return resultCodeFieldSpecified; }
        set { resultCodeFieldSpecified = value; }
    }
}

[Serializable]
[GeneratedCode("wsdl", "4.0.30319.1")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(AnonymousType = true, Namespace = "http://www.avea.com.tr/pims-partner/schema/smsNotification")]
public class NotifySmsReceptionRequest
{
    private string sessionIdField;
    private string smsServiceActivationNumberField;
    private Address senderAddressField;
    private string messageField;
    private string messageKeyField;
    private int partTotalField;
    private bool partTotalFieldSpecified;
    private int partNoField;
    private bool partNoFieldSpecified;
    private NamedParam[] namedParamField;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string SessionId
    {
        get { return sessionIdField; }
        set { sessionIdField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string SmsServiceActivationNumber
    {
        get { return smsServiceActivationNumberField; }
        set { smsServiceActivationNumberField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public Address SenderAddress
    {
        get { return senderAddressField; }
        set { senderAddressField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string Message
    {
        get { return messageField; }
        set { messageField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string MessageKey
    {
        get { return messageKeyField; }
        set { messageKeyField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public int PartTotal
    {
        get { return partTotalField; }
        set { partTotalField = value; }
    }

    [XmlIgnore]
    public bool PartTotalSpecified
    {
        get { return partTotalFieldSpecified; }
        set { partTotalFieldSpecified = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public int PartNo
    {
        get { return partNoField; }
        set { partNoField = value; }
    }

    [XmlIgnore]
    public bool PartNoSpecified
    {
        get { return partNoFieldSpecified; }
        set { partNoFieldSpecified = value; }
    }

    [XmlElement("NamedParam", Form = XmlSchemaForm.Unqualified)]
    public NamedParam[] NamedParam
    {
        get { return namedParamField; }
        set { namedParamField = value; }
    }
}

[Serializable]
[GeneratedCode("wsdl", "4.0.30319.1")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(AnonymousType = true, Namespace = "http://www.avea.com.tr/pims-partner/schema/smsNotification")]
public class NotifySmsReceptionResponse
{
    private SmsNotificationServiceResultCode resultCodeField;
    private bool resultCodeFieldSpecified;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public SmsNotificationServiceResultCode resultCode
    {
        get { return resultCodeField; }
        set { resultCodeField = value; }
    }

    [XmlIgnore]
    public bool resultCodeSpecified
    {
        get { return resultCodeFieldSpecified; }
        set { resultCodeFieldSpecified = value; }
    }
}
