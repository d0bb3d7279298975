namespace SMSCenterWebService.CaldetixSmartUDMQueryService {
    using System.Diagnostics;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class udmServicePortClient : System.ServiceModel.ClientBase<udmServicePort>, udmServicePort {
        public udmServicePortClient() {
        }
        
        public udmServicePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public udmServicePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public udmServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public udmServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UDM_QueryByDeviceAttrNoResponse udmServicePort.UDM_QueryByDeviceAttrNo(UDM_QueryByDeviceAttrNoRequest request) {
            return base.Channel.UDM_QueryByDeviceAttrNo(request);
        }
        
        public QueryByDeviceAttrNoOutput UDM_QueryByDeviceAttrNo(token token, QueryByDeviceAttrNoInput UDM_QueryByDeviceAttrNoRequest1) {
            UDM_QueryByDeviceAttrNoRequest inValue = new UDM_QueryByDeviceAttrNoRequest();
            inValue.token = token;
            inValue.UDM_QueryByDeviceAttrNoRequest1 = UDM_QueryByDeviceAttrNoRequest1;
            UDM_QueryByDeviceAttrNoResponse retVal = ((udmServicePort)(this)).UDM_QueryByDeviceAttrNo(inValue);
            return retVal.UDM_QueryByDeviceAttrNoResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UDM_QueryByTACResponse udmServicePort.UDM_QueryByTAC(UDM_QueryByTACRequest request) {
            return base.Channel.UDM_QueryByTAC(request);
        }
        
        public QueryByTACOutput UDM_QueryByTAC(token token, QueryByTACInput UDM_QueryByTACRequest1) {
            UDM_QueryByTACRequest inValue = new UDM_QueryByTACRequest();
            inValue.token = token;
            inValue.UDM_QueryByTACRequest1 = UDM_QueryByTACRequest1;
            UDM_QueryByTACResponse retVal = ((udmServicePort)(this)).UDM_QueryByTAC(inValue);
            return retVal.UDM_QueryByTACResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UDM_QuerywithMSISDN_DeviceChangebyDateResponse udmServicePort.UDM_QuerywithMSISDN_DeviceChangebyDate(UDM_QuerywithMSISDN_DeviceChangebyDateRequest request) {
            return base.Channel.UDM_QuerywithMSISDN_DeviceChangebyDate(request);
        }
        
        public DeviceChangeByDateOutput UDM_QuerywithMSISDN_DeviceChangebyDate(token token, DeviceChangeByDateInput UDM_QuerywithMSISDN_DeviceChangebyDateRequest1) {
            UDM_QuerywithMSISDN_DeviceChangebyDateRequest inValue = new UDM_QuerywithMSISDN_DeviceChangebyDateRequest();
            inValue.token = token;
            inValue.UDM_QuerywithMSISDN_DeviceChangebyDateRequest1 = UDM_QuerywithMSISDN_DeviceChangebyDateRequest1;
            UDM_QuerywithMSISDN_DeviceChangebyDateResponse retVal = ((udmServicePort)(this)).UDM_QuerywithMSISDN_DeviceChangebyDate(inValue);
            return retVal.UDM_QuerywithMSISDN_DeviceChangebyDateResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UDM_QueryByIMEIResponse udmServicePort.UDM_QueryByIMEI(UDM_QueryByIMEIRequest request) {
            return base.Channel.UDM_QueryByIMEI(request);
        }
        
        public QueryByIMEIOutput UDM_QueryByIMEI(token token, QueryByIMEIInput UDM_QueryByIMEIRequest1) {
            UDM_QueryByIMEIRequest inValue = new UDM_QueryByIMEIRequest();
            inValue.token = token;
            inValue.UDM_QueryByIMEIRequest1 = UDM_QueryByIMEIRequest1;
            UDM_QueryByIMEIResponse retVal = ((udmServicePort)(this)).UDM_QueryByIMEI(inValue);
            return retVal.UDM_QueryByIMEIResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UDM_QuerybyIMEI_YESNOResponse udmServicePort.UDM_QuerybyIMEI_YESNO(UDM_QuerybyIMEI_YESNORequest request) {
            return base.Channel.UDM_QuerybyIMEI_YESNO(request);
        }
        
        public QuerybyIMEIYESNOOutput UDM_QuerybyIMEI_YESNO(token token, QuerybyIMEIYESNOInput UDM_QuerybyIMEI_YESNORequest1) {
            UDM_QuerybyIMEI_YESNORequest inValue = new UDM_QuerybyIMEI_YESNORequest();
            inValue.token = token;
            inValue.UDM_QuerybyIMEI_YESNORequest1 = UDM_QuerybyIMEI_YESNORequest1;
            UDM_QuerybyIMEI_YESNOResponse retVal = ((udmServicePort)(this)).UDM_QuerybyIMEI_YESNO(inValue);
            return retVal.UDM_QuerybyIMEI_YESNOResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UDM_QueryByMSISDNResponse udmServicePort.UDM_QueryByMSISDN(UDM_QueryByMSISDNRequest request) {
            return base.Channel.UDM_QueryByMSISDN(request);
        }
        
        public QueryByMsisdnOutput UDM_QueryByMSISDN(token token, QueryByMsisdnInput UDM_QueryByMSISDNRequest1) {
            UDM_QueryByMSISDNRequest inValue = new UDM_QueryByMSISDNRequest();
            inValue.token = token;
            inValue.UDM_QueryByMSISDNRequest1 = UDM_QueryByMSISDNRequest1;
            UDM_QueryByMSISDNResponse retVal = ((udmServicePort)(this)).UDM_QueryByMSISDN(inValue);
            return retVal.UDM_QueryByMSISDNResponse1;
        }
    }
}
