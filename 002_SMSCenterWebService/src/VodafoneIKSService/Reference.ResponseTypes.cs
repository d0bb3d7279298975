namespace SMSCenterWebService.VodafoneIKSService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseDeviceAttribute", Namespace="http://tempuri.org/")]
    public class clsResponseDeviceAttribute : SMSCenterWebService.VodafoneIKSService.clsResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsDeviceAttribute DeviceAttributeListField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsDeviceAttribute DeviceAttributeList {
            get {
                return this.DeviceAttributeListField;
            }
            set {
                if ((object.ReferenceEquals(this.DeviceAttributeListField, value) != true)) {
                    this.DeviceAttributeListField = value;
                    this.RaisePropertyChanged("DeviceAttributeList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseDeviceChanged", Namespace="http://tempuri.org/")]
    public class clsResponseDeviceChanged : SMSCenterWebService.VodafoneIKSService.clsResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsDeviceStatus DeviceListField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsDeviceStatus DeviceList {
            get {
                return this.DeviceListField;
            }
            set {
                if ((object.ReferenceEquals(this.DeviceListField, value) != true)) {
                    this.DeviceListField = value;
                    this.RaisePropertyChanged("DeviceList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseAbroad", Namespace="http://tempuri.org/")]
    public class clsResponseAbroad : SMSCenterWebService.VodafoneIKSService.clsResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsAbroadStatus AbroadListField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsAbroadStatus AbroadList {
            get {
                return this.AbroadListField;
            }
            set {
                if ((object.ReferenceEquals(this.AbroadListField, value) != true)) {
                    this.AbroadListField = value;
                    this.RaisePropertyChanged("AbroadList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseCountryApproval", Namespace="http://tempuri.org/")]
    public class clsResponseCountryApproval : SMSCenterWebService.VodafoneIKSService.clsResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsCountryApproval CountryApprovalListField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsCountryApproval CountryApprovalList {
            get {
                return this.CountryApprovalListField;
            }
            set {
                if ((object.ReferenceEquals(this.CountryApprovalListField, value) != true)) {
                    this.CountryApprovalListField = value;
                    this.RaisePropertyChanged("CountryApprovalList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseCurrentCountry", Namespace="http://tempuri.org/")]
    public class clsResponseCurrentCountry : SMSCenterWebService.VodafoneIKSService.clsResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsCurrentCountry CurrentCountryListField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsCurrentCountry CurrentCountryList {
            get {
                return this.CurrentCountryListField;
            }
            set {
                if ((object.ReferenceEquals(this.CurrentCountryListField, value) != true)) {
                    this.CurrentCountryListField = value;
                    this.RaisePropertyChanged("CurrentCountryList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseMSISDN", Namespace="http://tempuri.org/")]
    public class clsResponseMSISDN : SMSCenterWebService.VodafoneIKSService.clsResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsMSISDNStatus MSISDNListField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsMSISDNStatus MSISDNList {
            get {
                return this.MSISDNListField;
            }
            set {
                if ((object.ReferenceEquals(this.MSISDNListField, value) != true)) {
                    this.MSISDNListField = value;
                    this.RaisePropertyChanged("MSISDNList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseIMEI", Namespace="http://tempuri.org/")]
    public class clsResponseIMEI : SMSCenterWebService.VodafoneIKSService.clsResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsIMEIStatus IMEIListField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsIMEIStatus IMEIList {
            get {
                return this.IMEIListField;
            }
            set {
                if ((object.ReferenceEquals(this.IMEIListField, value) != true)) {
                    this.IMEIListField = value;
                    this.RaisePropertyChanged("IMEIList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseTCKNMSISDNMatced", Namespace="http://tempuri.org/")]
    public class clsResponseTCKNMSISDNMatced : SMSCenterWebService.VodafoneIKSService.clsResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsMSISDNMatchStatus MSISDNMatchListField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsMSISDNMatchStatus MSISDNMatchList {
            get {
                return this.MSISDNMatchListField;
            }
            set {
                if ((object.ReferenceEquals(this.MSISDNMatchListField, value) != true)) {
                    this.MSISDNMatchListField = value;
                    this.RaisePropertyChanged("MSISDNMatchList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseMatchedMSISDNByTCKNo", Namespace="http://tempuri.org/")]
    public class clsResponseMatchedMSISDNByTCKNo : SMSCenterWebService.VodafoneIKSService.clsResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsMatchedMSISDN MatchedMSISDNListField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsMatchedMSISDN MatchedMSISDNList {
            get {
                return this.MatchedMSISDNListField;
            }
            set {
                if ((object.ReferenceEquals(this.MatchedMSISDNListField, value) != true)) {
                    this.MatchedMSISDNListField = value;
                    this.RaisePropertyChanged("MatchedMSISDNList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseSIMCardChanged", Namespace="http://tempuri.org/")]
    public class clsResponseSIMCardChanged : SMSCenterWebService.VodafoneIKSService.clsResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsSIMCardStatus SimCardListField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsSIMCardStatus SimCardList {
            get {
                return this.SimCardListField;
            }
            set {
                if ((object.ReferenceEquals(this.SimCardListField, value) != true)) {
                    this.SimCardListField = value;
                    this.RaisePropertyChanged("SimCardList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponseDeviceModel", Namespace="http://tempuri.org/")]
    public class clsResponseDeviceModel : SMSCenterWebService.VodafoneIKSService.clsResponse {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SMSCenterWebService.VodafoneIKSService.ArrayOfClsDeviceModel DeviceModelListField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public SMSCenterWebService.VodafoneIKSService.ArrayOfClsDeviceModel DeviceModelList {
            get {
                return this.DeviceModelListField;
            }
            set {
                if ((object.ReferenceEquals(this.DeviceModelListField, value) != true)) {
                    this.DeviceModelListField = value;
                    this.RaisePropertyChanged("DeviceModelList");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="clsResponse", Namespace="http://tempuri.org/")]
    public partial class clsResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    public partial class ArrayOfClsDeviceAttribute {
    }
    
    public partial class ArrayOfClsDeviceStatus {
    }
    
    public partial class ArrayOfClsAbroadStatus {
    }
    
    public partial class ArrayOfClsCountryApproval {
    }
    
    public partial class ArrayOfClsCurrentCountry {
    }
    
    public partial class ArrayOfClsMSISDNStatus {
    }
    
    public partial class ArrayOfClsIMEIStatus {
    }
    
    public partial class ArrayOfClsMSISDNMatchStatus {
    }
    
    public partial class ArrayOfClsMatchedMSISDN {
    }
    
    public partial class ArrayOfClsSIMCardStatus {
    }
    
    public partial class ArrayOfClsDeviceModel {
    }
}
