namespace SMSCenterWebService.IncomingServices.Ralrovan {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public class deliverRspType : genericResponseType {
        public serviceCodeType ServiceCode { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public class submitRspType :genericResponseType {
        public string MessageID { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(readReplyReqType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(deliveryReportReqType))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(deliverReqType))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public class genericRSReqType  {
        public versionType MM7Version { get; set; }
        
        public string MMSRelayServerID { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public class readReplyReqType : genericRSReqType {
        public string MessageID { get; set; }
        
        public addressType Recipient { get; set; }
        
        public addressType Sender { get; set; }
        
        public System.DateTime TimeStamp { get; set; }
        
        public mmReadStatusType MMStatus { get; set; }
        
        public string StatusText { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public class deliveryReportReqType : genericRSReqType {        
        public string MessageID { get; set; }
        
        public addressType Recipient { get; set; }
        
        public addressType Sender { get; set; }
        
        public System.DateTime Date { get; set; }
        
        public mmDeliveryStatusType MMStatus { get; set; }
        
        public string StatusText { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-5-MM7-1-5")]
    public class deliverReqType : genericRSReqType {
        public string LinkedID { get; set; }
        public addressType Sender { get; set; }
        public recipientsType Recipients { get; set; }
        public System.DateTime TimeStamp { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeStampSpecified { get; set; }

        public string ReplyChargingID { get; set; }

        public priorityType Priority { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrioritySpecified { get; set; }

        public string Subject { get; set; }

        public contentReferenceType Content { get; set; }
    }

    
}

namespace SMSCenterWebService.IncomingServices.Ralrovan {
    using System.Web.Services;
    using System.ComponentModel;
    using System;



    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class WebService1 : System.Web.Services.WebService {

        #region Web Service Method

        [WebMethod]
        public int sendServiceBoosterAsyncResponse(String status, String transactionId, String MSISDN, String variantId) {
            return 0;
        }
        #endregion

    }
}
