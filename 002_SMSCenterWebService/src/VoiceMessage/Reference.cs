namespace SMSCenterWebService.VoiceMessage {
    
    
    /// <remarks/>
    [System.ServiceModel.ServiceContractAttribute()]
    public interface IVoiceMessage {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/OpenSession", ReplyAction="http://tempuri.org/IVoiceMessage/OpenSessionResponse")]
        System.Guid OpenSession(string username, string password);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/NewProject", ReplyAction="http://tempuri.org/IVoiceMessage/NewProjectResponse")]
        VoiceMessageResult NewProject(System.Guid sessionId, VoiceProject project);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/AddMsisdn", ReplyAction="http://tempuri.org/IVoiceMessage/AddMsisdnResponse")]
        VoiceMessageResult AddMsisdn(System.Guid sessionId, bool isTest, string[] msisdnList, int projectId);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/AddTone", ReplyAction="http://tempuri.org/IVoiceMessage/AddToneResponse")]
        VoiceMessageResult AddTone(System.Guid sessionId, VoiceMessageTone tone);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/UpdateProject", ReplyAction="http://tempuri.org/IVoiceMessage/UpdateProjectResponse")]
        VoiceMessageResult UpdateProject(System.Guid sessionId, UpdateVoiceProject project);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/ListProject", ReplyAction="http://tempuri.org/IVoiceMessage/ListProjectResponse")]
        VoiceMessageResult ListProject(System.Guid sessionId, int projectId);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/ReportProject", ReplyAction="http://tempuri.org/IVoiceMessage/ReportProjectResponse")]
        VoiceMessageResult ReportProject(System.Guid sessionId, int projectId, string msisdnstart);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/CancelProject", ReplyAction="http://tempuri.org/IVoiceMessage/CancelProjectResponse")]
        VoiceMessageResult CancelProject(System.Guid sessionId, int projectId, string reason);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/CommitProject", ReplyAction="http://tempuri.org/IVoiceMessage/CommitProjectResponse")]
        VoiceMessageResult CommitProject(System.Guid sessionId, int projectId);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/ListMsisdn", ReplyAction="http://tempuri.org/IVoiceMessage/ListMsisdnResponse")]
        VoiceMessageResult ListMsisdn(System.Guid sessionId, int projectId, string msisdnstart);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/RunTest", ReplyAction="http://tempuri.org/IVoiceMessage/RunTestResponse")]
        VoiceMessageResult RunTest(System.Guid sessionId, int projectId, string[] testMsisdns);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IVoiceMessage/CaldiSanirim", ReplyAction="http://tempuri.org/IVoiceMessage/CaldiSanirimResponse")]
        VoiceMessageResult CaldiSanirim(System.Guid sessionId, string msisdn);
    }
}
