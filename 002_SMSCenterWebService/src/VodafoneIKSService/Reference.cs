namespace SMSCenterWebService.VodafoneIKSService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="VodafoneIKSService.IKSServiceSoap")]
    public interface IKSServiceSoap {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeviceModel", ReplyAction="*")]
        DeviceModelResponse DeviceModel(DeviceModelRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeviceAttribute", ReplyAction="*")]
        DeviceAttributeResponse DeviceAttribute(DeviceAttributeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DeviceChanged", ReplyAction="*")]
        DeviceChangedResponse DeviceChanged(DeviceChangedRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Abroad", ReplyAction="*")]
        AbroadResponse Abroad(AbroadRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CountryApproval", ReplyAction="*")]
        CountryApprovalResponse CountryApproval(CountryApprovalRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CurrentCountry", ReplyAction="*")]
        CurrentCountryResponse CurrentCountry(CurrentCountryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PostPaidSubscriber", ReplyAction="*")]
        PostPaidSubscriberResponse PostPaidSubscriber(PostPaidSubscriberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PrePaidSubscriber", ReplyAction="*")]
        PrePaidSubscriberResponse PrePaidSubscriber(PrePaidSubscriberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMEIStatus", ReplyAction="*")]
        IMEIStatusResponse IMEIStatus(IMEIStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TCKNoMSISDNMatched", ReplyAction="*")]
        TCKNoMSISDNMatchedResponse TCKNoMSISDNMatched(TCKNoMSISDNMatchedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MSISDNByTCKNo", ReplyAction="*")]
        MSISDNByTCKNoResponse MSISDNByTCKNo(MSISDNByTCKNoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Enterprise", ReplyAction="*")]
        EnterpriseResponse Enterprise(EnterpriseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Individual", ReplyAction="*")]
        IndividualResponse Individual(IndividualRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SimcardChanged", ReplyAction="*")]
        SimcardChangedResponse SimcardChanged(SimcardChangedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportPostPaidSubscriber", ReplyAction="*")]
        ReportPostPaidSubscriberResponse ReportPostPaidSubscriber(ReportPostPaidSubscriberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportPrePaidSubscriber", ReplyAction="*")]
        ReportPrePaidSubscriberResponse ReportPrePaidSubscriber(ReportPrePaidSubscriberRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportIMEIStatus", ReplyAction="*")]
        ReportIMEIStatusResponse ReportIMEIStatus(ReportIMEIStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportTCKNoMSISDNMatched", ReplyAction="*")]
        ReportTCKNoMSISDNMatchedResponse ReportTCKNoMSISDNMatched(ReportTCKNoMSISDNMatchedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportMSISDNByTCKNo", ReplyAction="*")]
        ReportMSISDNByTCKNoResponse ReportMSISDNByTCKNo(ReportMSISDNByTCKNoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportEnterprise", ReplyAction="*")]
        ReportEnterpriseResponse ReportEnterprise(ReportEnterpriseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportIndividual", ReplyAction="*")]
        ReportIndividualResponse ReportIndividual(ReportIndividualRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportSimcardChanged", ReplyAction="*")]
        ReportSimcardChangedResponse ReportSimcardChanged(ReportSimcardChangedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportDevice", ReplyAction="*")]
        ReportDeviceResponse ReportDevice(ReportDeviceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportDeviceChanged", ReplyAction="*")]
        ReportDeviceChangedResponse ReportDeviceChanged(ReportDeviceChangedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportAbroad", ReplyAction="*")]
        ReportAbroadResponse ReportAbroad(ReportAbroadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportCurrentCountry", ReplyAction="*")]
        ReportCurrentCountryResponse ReportCurrentCountry(ReportCurrentCountryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReportCountryApproval", ReplyAction="*")]
        ReportCountryApprovalResponse ReportCountryApproval(ReportCountryApprovalRequest request);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="IKSServices", Namespace="http://tempuri.org/")]
    public enum IKSServices : int {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSPostPaidSubscriber = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSPrePaidSubscriber = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSIMEIStatus = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSTCKNoMSISDNMatched = 3,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSMSISDNByTCKNo = 4,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSEnterprise = 5,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSIndividual = 6,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSSimcardChanged = 7,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSDevice = 8,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSDeviceChanged = 9,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSAbroad = 10,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSCurrentCountry = 11,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSCountryApproval = 12,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSDeviceAttribute = 13,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSBillingInfo = 14,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IKSLocation = 15,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReportQueryType", Namespace="http://tempuri.org/")]
    public enum ReportQueryType : int {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BYGROUPID = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BYREFERENCE = 1,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReportType", Namespace="http://tempuri.org/")]
    public enum ReportType : int {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        REALTIME = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LATER = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LATERANDPOST = 2,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReturnCode", Namespace="http://tempuri.org/")]
    public enum ReturnCode : int {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SuccessButReportError = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EndUserIdFormatError = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RequestLimitError = 3,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidParameterError = 4,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrongTypeOfEndUserId = 5,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpaqueIdError = 6,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MissingAuthorizationInfo = 7,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationNotSupportedForThisSubscriber = 8,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationNotSupportedForCorporateSubscribers = 9,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoDataForGivenSubscriber = 10,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SimcardNeverChanged = 11,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SimcardHasBeenChangedInAGivenPeriod = 12,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InputParameterLengthExceedingLimit = 13,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoSubscriberForGivenTckn = 14,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserNotFound = 15,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoAuthorizationForService = 16,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnknownErrorCode = 17,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemError = 18,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemError2 = 19,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemError3 = 20,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemError4 = 21,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotReadyToReport = 22,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReferenceIdNotFound = 23,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReferenceIdMatchedMoreThanOneQuery = 24,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotRequested = 25,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemError5 = 26,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TCKNoAndMSISDNArrayLengthNotEqual = 27,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InputParameterLengthExceedingLimitForLiveReport = 28,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InputArrayHasNoItem = 29,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InputParameterEmpty = 30,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidDateTimeValue = 31,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RequestLimitError2 = 32,
    }
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GsmOperators", Namespace="http://tempuri.org/")]
    public enum GsmOperators : int {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DEFAULT = 0,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VODAFONE = 1,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RALROVAN = 2,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ALL = 3,
    }
    
    public partial class DeviceModelRequest {
    }
    
    public partial class DeviceModelResponse {
    }
    
    public partial class DeviceAttributeRequest {
    }
    
    public partial class DeviceAttributeResponse {
    }
    
    public partial class DeviceChangedRequest {
    }
    
    public partial class DeviceChangedResponse {
    }
    
    public partial class AbroadRequest {
    }
    
    public partial class AbroadResponse {
    }
    
    public partial class CountryApprovalRequest {
    }
    
    public partial class CountryApprovalResponse {
    }
    
    public partial class CurrentCountryRequest {
    }
    
    public partial class CurrentCountryResponse {
    }
    
    public partial class PostPaidSubscriberRequest {
    }
    
    public partial class PostPaidSubscriberResponse {
    }
    
    public partial class PrePaidSubscriberRequest {
    }
    
    public partial class PrePaidSubscriberResponse {
    }
    
    public partial class IMEIStatusRequest {
    }
    
    public partial class IMEIStatusResponse {
    }
    
    public partial class TCKNoMSISDNMatchedRequest {
    }
    
    public partial class TCKNoMSISDNMatchedResponse {
    }
    
    public partial class MSISDNByTCKNoRequest {
    }
    
    public partial class MSISDNByTCKNoResponse {
    }
    
    public partial class EnterpriseRequest {
    }
    
    public partial class EnterpriseResponse {
    }
    
    public partial class IndividualRequest {
    }
    
    public partial class IndividualResponse {
    }
    
    public partial class SimcardChangedRequest {
    }
    
    public partial class SimcardChangedResponse {
    }
    
    public partial class ReportPostPaidSubscriberRequest {
    }
    
    public partial class ReportPostPaidSubscriberResponse {
    }
    
    public partial class ReportPrePaidSubscriberRequest {
    }
    
    public partial class ReportPrePaidSubscriberResponse {
    }
    
    public partial class ReportIMEIStatusRequest {
    }
    
    public partial class ReportIMEIStatusResponse {
    }
    
    public partial class ReportTCKNoMSISDNMatchedRequest {
    }
    
    public partial class ReportTCKNoMSISDNMatchedResponse {
    }
    
    public partial class ReportMSISDNByTCKNoRequest {
    }
    
    public partial class ReportMSISDNByTCKNoResponse {
    }
    
    public partial class ReportEnterpriseRequest {
    }
    
    public partial class ReportEnterpriseResponse {
    }
    
    public partial class ReportIndividualRequest {
    }
    
    public partial class ReportIndividualResponse {
    }
    
    public partial class ReportSimcardChangedRequest {
    }
    
    public partial class ReportSimcardChangedResponse {
    }
    
    public partial class ReportDeviceRequest {
    }
    
    public partial class ReportDeviceResponse {
    }
    
    public partial class ReportDeviceChangedRequest {
    }
    
    public partial class ReportDeviceChangedResponse {
    }
    
    public partial class ReportAbroadRequest {
    }
    
    public partial class ReportAbroadResponse {
    }
    
    public partial class ReportCurrentCountryRequest {
    }
    
    public partial class ReportCurrentCountryResponse {
    }
    
    public partial class ReportCountryApprovalRequest {
    }
    
    public partial class ReportCountryApprovalResponse {
    }
}
