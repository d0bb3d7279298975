using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using SMSCenter.Gateway.Messages;
using System.Data.SqlClient;
using System.Data;
using SMSCenter;

namespace SMSCenterWebService.IncomingServices.Ralrovan
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5", IsNullable=false)]
    public partial class TransactionID : System.Web.Services.Protocols.SoapHeader {
        
        private string valueField;
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(replaceReqType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(cancelReqType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(submitReqType))]
    public partial class genericVASPRequestType {
        
        private versionType mM7VersionField;
        
        private senderIDType senderIdentificationField;
        
        public versionType MM7Version {
            get {
                return this.mM7VersionField;
            }
            set {
                this.mM7VersionField = value;
            }
        }
        
        public senderIDType SenderIdentification {
            get {
                return this.senderIdentificationField;
            }
            set {
                this.senderIdentificationField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public partial class senderIDType {
        
        private string vASPIDField;
        
        private string vASIDField;
        
        private addressType senderAddressField;
        
        public string VASPID {
            get {
                return this.vASPIDField;
            }
            set {
                this.vASPIDField = value;
            }
        }
        
        public string VASID {
            get {
                return this.vASIDField;
            }
            set {
                this.vASIDField = value;
            }
        }
        
        public addressType SenderAddress {
            get {
                return this.senderAddressField;
            }
            set {
                this.senderAddressField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public partial class addressType {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("Number", typeof(addressTypeNumber))]
        [System.Xml.Serialization.XmlElementAttribute("RFC2822Address", typeof(addressTypeRFC2822Address))]
        [System.Xml.Serialization.XmlElementAttribute("ShortCode", typeof(addressTypeShortCode))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public partial class replaceReqType : genericVASPRequestType {
        
        private string messageIDField;
        
        private serviceCodeType serviceCodeField;
        
        private System.DateTime timeStampField;
        
        private bool timeStampFieldSpecified;
        
        private bool readReplyField;
        
        private bool readReplyFieldSpecified;
        
        private string earliestDeliveryTimeField;
        
        private bool distributionIndicatorField;
        
        private bool distributionIndicatorFieldSpecified;
        
        private contentReferenceType contentField;
        
        public string MessageID {
            get {
                return this.messageIDField;
            }
            set {
                this.messageIDField = value;
            }
        }
        
        public serviceCodeType ServiceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }
        
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeStampSpecified {
            get {
                return this.timeStampFieldSpecified;
            }
            set {
                this.timeStampFieldSpecified = value;
            }
        }
        
        public bool ReadReply {
            get {
                return this.readReplyField;
            }
            set {
                this.readReplyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReadReplySpecified {
            get {
                return this.readReplyFieldSpecified;
            }
            set {
                this.readReplyFieldSpecified = value;
            }
        }
        
        public string EarliestDeliveryTime {
            get {
                return this.earliestDeliveryTimeField;
            }
            set {
                this.earliestDeliveryTimeField = value;
            }
        }
        
        public bool DistributionIndicator {
            get {
                return this.distributionIndicatorField;
            }
            set {
                this.distributionIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistributionIndicatorSpecified {
            get {
                return this.distributionIndicatorFieldSpecified;
            }
            set {
                this.distributionIndicatorFieldSpecified = value;
            }
        }
        
        public contentReferenceType Content {
            get {
                return this.contentField;
            }
            set {
                this.contentField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public partial class contentReferenceType {
        
        private string hrefField;
        
        private bool allowAdaptationsField;
        
        private bool allowAdaptationsFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string href {
            get {
                return this.hrefField;
            }
            set {
                this.hrefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool allowAdaptations {
            get {
                return this.allowAdaptationsField;
            }
            set {
                this.allowAdaptationsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool allowAdaptationsSpecified {
            get {
                return this.allowAdaptationsFieldSpecified;
            }
            set {
                this.allowAdaptationsFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public partial class cancelReqType : genericVASPRequestType {
        
        private string messageIDField;
        
        public string MessageID {
            get {
                return this.messageIDField;
            }
            set {
                this.messageIDField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public partial class submitReqType : genericVASPRequestType {
        
        private recipientsType recipientsField;
        
        private serviceCodeType serviceCodeField;
        
        private string linkedIDField;
        
        private messageClassType messageClassField;
        
        private System.DateTime timeStampField;
        
        private bool timeStampFieldSpecified;
        
        private submitReqTypeReplyCharging replyChargingField;
        
        private string earliestDeliveryTimeField;
        
        private string expiryDateField;
        
        private bool deliveryReportField;
        
        private bool deliveryReportFieldSpecified;
        
        private bool readReplyField;
        
        private bool readReplyFieldSpecified;
        
        private priorityType priorityField;
        
        private bool priorityFieldSpecified;
        
        private string subjectField;
        
        private chargedPartyType chargedPartyField;
        
        private bool chargedPartyFieldSpecified;
        
        private bool distributionIndicatorField;
        
        private bool distributionIndicatorFieldSpecified;
        
        private contentReferenceType contentField;
        
        public submitReqType() {
            this.messageClassField = messageClassType.Informational;
        }
        
        public recipientsType Recipients {
            get {
                return this.recipientsField;
            }
            set {
                this.recipientsField = value;
            }
        }
        
        public serviceCodeType ServiceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }
        
        public string LinkedID {
            get {
                return this.linkedIDField;
            }
            set {
                this.linkedIDField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(messageClassType.Informational)]
        public messageClassType MessageClass {
            get {
                return this.messageClassField;
            }
            set {
                this.messageClassField = value;
            }
        }
        
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeStampSpecified {
            get {
                return this.timeStampFieldSpecified;
            }
            set {
                this.timeStampFieldSpecified = value;
            }
        }
        
        public submitReqTypeReplyCharging ReplyCharging {
            get {
                return this.replyChargingField;
            }
            set {
                this.replyChargingField = value;
            }
        }
        
        public string EarliestDeliveryTime {
            get {
                return this.earliestDeliveryTimeField;
            }
            set {
                this.earliestDeliveryTimeField = value;
            }
        }
        
        public string ExpiryDate {
            get {
                return this.expiryDateField;
            }
            set {
                this.expiryDateField = value;
            }
        }
        
        public bool DeliveryReport {
            get {
                return this.deliveryReportField;
            }
            set {
                this.deliveryReportField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeliveryReportSpecified {
            get {
                return this.deliveryReportFieldSpecified;
            }
            set {
                this.deliveryReportFieldSpecified = value;
            }
        }
        
        public bool ReadReply {
            get {
                return this.readReplyField;
            }
            set {
                this.readReplyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReadReplySpecified {
            get {
                return this.readReplyFieldSpecified;
            }
            set {
                this.readReplyFieldSpecified = value;
            }
        }
        
        public priorityType Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrioritySpecified {
            get {
                return this.priorityFieldSpecified;
            }
            set {
                this.priorityFieldSpecified = value;
            }
        }
        
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public chargedPartyType ChargedParty {
            get {
                return this.chargedPartyField;
            }
            set {
                this.chargedPartyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChargedPartySpecified {
            get {
                return this.chargedPartyFieldSpecified;
            }
            set {
                this.chargedPartyFieldSpecified = value;
            }
        }
        
        public bool DistributionIndicator {
            get {
                return this.distributionIndicatorField;
            }
            set {
                this.distributionIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistributionIndicatorSpecified {
            get {
                return this.distributionIndicatorFieldSpecified;
            }
            set {
                this.distributionIndicatorFieldSpecified = value;
            }
        }
        
        public contentReferenceType Content {
            get {
                return this.contentField;
            }
            set {
                this.contentField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public partial class recipientsType {
        
        private multiAddressType[] itemsField;
        
        private ItemsChoiceType[] itemsElementNameField;
        
        [System.Xml.Serialization.XmlElementAttribute("Bcc", typeof(multiAddressType))]
        [System.Xml.Serialization.XmlElementAttribute("Cc", typeof(multiAddressType))]
        [System.Xml.Serialization.XmlElementAttribute("To", typeof(multiAddressType))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public multiAddressType[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public partial class multiAddressType {
        
        private addressTypeRFC2822Address[] rFC2822AddressField;
        
        private addressTypeNumber[] numberField;
        
        private addressTypeShortCode[] shortCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute("RFC2822Address")]
        public addressTypeRFC2822Address[] RFC2822Address {
            get {
                return this.rFC2822AddressField;
            }
            set {
                this.rFC2822AddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Number")]
        public addressTypeNumber[] Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ShortCode")]
        public addressTypeShortCode[] ShortCode {
            get {
                return this.shortCodeField;
            }
            set {
                this.shortCodeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public partial class submitReqTypeReplyCharging {
        
        private string replyChargingSizeField;
        
        private string replyDeadlineField;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string replyChargingSize {
            get {
                return this.replyChargingSizeField;
            }
            set {
                this.replyChargingSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string replyDeadline {
            get {
                return this.replyDeadlineField;
            }
            set {
                this.replyDeadlineField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public partial class responseStatusType {
        
        private string statusCodeField;
        
        private string statusTextField;
        
        private anyDataType detailsField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string StatusCode {
            get {
                return this.statusCodeField;
            }
            set {
                this.statusCodeField = value;
            }
        }
        
        public string StatusText {
            get {
                return this.statusTextField;
            }
            set {
                this.statusTextField = value;
            }
        }
        
        public anyDataType Details {
            get {
                return this.detailsField;
            }
            set {
                this.detailsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(submitRspType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(deliverRspType))]
    public partial class genericResponseType {
        
        private versionType mM7VersionField;
        
        private responseStatusType statusField;
        
        public versionType MM7Version {
            get {
                return this.mM7VersionField;
            }
            set {
                this.mM7VersionField = value;
            }
        }
        
        public responseStatusType Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }

    [System.Web.Services.WebServiceBinding(ConformsTo=System.Web.Services.WsiProfiles.None)]
    [System.Web.Services.Protocols.SoapDocumentService(RoutingStyle=SoapServiceRoutingStyle.RequestElement)]
    [WebService(Namespace = "http://203.0.113.10/sections/service/ralrovan")]
    public class OldMmsDeliveryReport : WebService, IDeliveryReportBinding
    {
        public OldMmsDeliveryReport()
        {
        }

        public TransactionID TransactionIDValue { get; set; }

        [WebMethod]
        public genericResponseType DeliveryReport(deliveryReportReqType DeliveryReportReq)
        {
            var response = new genericResponseType();

            MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_MMS_REPORT : messageId:{0}, mmstatus:{1}, recipient:{2}, sender:{3}, status:{4}", DeliveryReportReq.MessageID, DeliveryReportReq.MMStatus.ToString(), DeliveryReportReq.Recipient.Item.ToString(), DeliveryReportReq.Sender.Item.ToString(), DeliveryReportReq.StatusText);

            try
            {
                string query = @"Update Recipients SET StatusId=@StatusId, StatusDate=@DeliveryDate WHERE RemoteMsgId=@RemoteMsgId";

                string remoteMsgId = DeliveryReportReq.MessageID;
                RecipientStatus recipientStatus = RecipientStatus.Unknown;

                switch (DeliveryReportReq.MMStatus)
                {
                    case mmDeliveryStatusType.Expired:
                        recipientStatus = RecipientStatus.Expired;
                        break;

                    case mmDeliveryStatusType.Forwarded:
                        recipientStatus = RecipientStatus.Forwarded;
                        break;

                    case mmDeliveryStatusType.Indeterminate:
                        recipientStatus = RecipientStatus.Unsent;
                        break;

                    case mmDeliveryStatusType.Rejected:
                        recipientStatus = RecipientStatus.Rejected;
                        break;

                    case mmDeliveryStatusType.Retrieved:
                        recipientStatus = RecipientStatus.Received;
                        break;
                }

                using (SqlConnection connection = new SqlConnection(MainSystem.Context.Databases.System.ConnectionString))
                {
                    connection.Open();

                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        command.CommandType = CommandType.Text;

                        command.Parameters.Add(new SqlParameter() { ParameterName = "@StatusId", Value = Convert.ToInt32(recipientStatus) });
                        command.Parameters.Add(new SqlParameter() { ParameterName = "@DeliveryDate", Value = recipientStatus == RecipientStatus.Received ? DateTime.UtcNow :  (object)DBNull.Value });
                        command.Parameters.Add(new SqlParameter() { ParameterName = "@RemoteMsgId", Value = remoteMsgId});

                        command.ExecuteNonQuery();
                    }
                    connection.Close();
                }

                response.Status = new responseStatusType();
                response.Status.StatusCode = "1000";
                response.Status.StatusText = "Success";

                MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_MMS_REPORT RecipientReportUodated  messageId:{0}, mmstatus:{1}, recipient:{2}, sender:{3}, status:{4}", DeliveryReportReq.MessageID, DeliveryReportReq.MMStatus.ToString(), DeliveryReportReq.Recipient.Item.ToString(), DeliveryReportReq.Sender.Item.ToString(), DeliveryReportReq.StatusText);
            }
            catch (Exception e)
            {
                MainSystem.Context.LogWebServiceError("RALROVAN_MMS_REPORT Exception occured", e);
            }

            return response;
        }
    }

    [System.Web.Services.WebServiceBinding(ConformsTo = System.Web.Services.WsiProfiles.None)]
    [System.Web.Services.Protocols.SoapDocumentService(RoutingStyle = SoapServiceRoutingStyle.RequestElement)]
    [WebService(Namespace = "http://service.branoria.example/IncomingServices/Ralrovan")]
    public class MMSDeliveryReport : WebService, IDeliveryReportBinding
    {
        public MMSDeliveryReport()
        {
        }

        public TransactionID TransactionIDValue { get; set; }

        [WebMethod]
        public genericResponseType DeliveryReport(deliveryReportReqType DeliveryReportReq)
        {
            var response = new genericResponseType();

            MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_MMS_REPORT : messageId:{0}, mmstatus:{1}, recipient:{2}, sender:{3}, status:{4}", DeliveryReportReq.MessageID, DeliveryReportReq.MMStatus.ToString(), DeliveryReportReq.Recipient.Item.ToString(), DeliveryReportReq.Sender.Item.ToString(), DeliveryReportReq.StatusText);

            try
            {
                string query = @"Update Recipients SET StatusId=@StatusId, DeliveryDate=@DeliveryDate, StatusDate=@StatusDate WHERE RemoteMsgId=@RemoteMsgId";

                string remoteMsgId = DeliveryReportReq.MessageID.Substring(6, DeliveryReportReq.MessageID.Length - 8) + "@mmx.ralrovan.com.tr";
                RecipientStatus recipientStatus;

                switch (DeliveryReportReq.MMStatus)
                {
                    case mmDeliveryStatusType.Expired:
                        recipientStatus = RecipientStatus.Expired;
                        break;

                    case mmDeliveryStatusType.Forwarded:
                        recipientStatus = RecipientStatus.Forwarded;
                        break;

                    case mmDeliveryStatusType.Indeterminate:
                        recipientStatus = RecipientStatus.Unsent;
                        break;

                    case mmDeliveryStatusType.Rejected:
                        recipientStatus = RecipientStatus.Rejected;
                        break;

                    case mmDeliveryStatusType.Retrieved:
                        recipientStatus = RecipientStatus.Received;
                        break;

                    default:
                        throw new ApplicationException(string.Format("Unknown status '{0}' ", DeliveryReportReq.MMStatus));
                }

                using (SqlConnection connection = new SqlConnection(MainSystem.Context.Databases.System.ConnectionString))
                {
                    connection.Open();

                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = query;
                        command.CommandType = CommandType.Text;

                        command.Parameters.Add(new SqlParameter() { ParameterName = "@StatusId", Value = Convert.ToInt32(recipientStatus) });
                        command.Parameters.Add(new SqlParameter() { ParameterName = "@StatusDate", Value = DateTime.UtcNow });
                        command.Parameters.Add(new SqlParameter() { ParameterName = "@DeliveryDate", Value = DeliveryReportReq.Date == DateTime.MinValue ? (object)DBNull.Value : DeliveryReportReq.Date });
                        command.Parameters.Add(new SqlParameter() { ParameterName = "@RemoteMsgId", Value = remoteMsgId});

                        command.ExecuteNonQuery();
                    }
                    connection.Close();
                }

                response.Status = new responseStatusType();
                response.Status.StatusCode = "1000";
                response.Status.StatusText = "Success";

                MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_MMS_REPORT RecipientReportUodated  messageId:{0}, mmstatus:{1}, recipient:{2}, sender:{3}, status:{4}", DeliveryReportReq.MessageID, DeliveryReportReq.MMStatus.ToString(), DeliveryReportReq.Recipient.Item.ToString(), DeliveryReportReq.Sender.Item.ToString(), DeliveryReportReq.StatusText);
            }
            catch (Exception e)
            {
                MainSystem.Context.LogWebServiceError("RALROVAN_MMS_REPORT Exception occured", e);
            }

            return response;
        }
    }
}
