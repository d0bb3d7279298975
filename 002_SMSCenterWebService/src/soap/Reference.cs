namespace SMSCenterWebService.soap {
    
    
    /// <remarks/>
    [System.ServiceModel.ServiceContractAttribute(Name="BranoRia")]
    public interface IProcessMessages {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid OpenSession(string username, string password);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        ZenneNia.API.AccountInfoCollection GetAccountInfo(System.Guid sessionId);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        ZenneNia.API.ServerInfoCollection GetServerInfo(System.Guid sessionId);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        System.Collections.Generic.IEnumerable<SMSCenterWebService.API.ProcessMessageResult> ProcessSendMessage(System.Guid sessionId, System.Collections.Generic.IEnumerable<SMSCenterWebService.API.ProcessMessage> messages);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        System.Collections.Generic.IEnumerable<MessageDetailedStatus> GetProcessMessageStatuses(System.Guid sessionId, System.Collections.Generic.Dictionary<string, int> messageIds);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        SMSCenterWebService.API.ProcessMessageResult ProcessLargeMessage_Create(System.Guid sessionId, SMSCenterWebService.API.ProcessMesage.ProcessLargeMessage largeMessage);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        SMSCenterWebService.API.ProcessMessageResult ProcessLargeMessage_AddRecipient(System.Guid sessionId, string messageId, SMSCenterWebService.API.CustomizedRecipientCollection rcpCollection);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        SMSCenterWebService.API.ProcessMessageResult ProcessLargeMessage_Send(System.Guid sessionId, string messageId);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        System.Collections.Generic.IEnumerable<ZenneNia.API.IncomingMessage> GetMessages(System.Guid sessionId, int count);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        System.Collections.Generic.IEnumerable<ZenneNia.API.IncomingMessage> GetMessagesBetweenDates(System.Guid sessionId, System.DateTime from, System.DateTime to);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        System.Collections.Generic.IEnumerable<ZenneNia.API.IncomingMessage> GetMessagesFromDate(System.Guid sessionId, System.DateTime from);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        int MarkMessagesAsRead(System.Guid sessionId, int count);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        int MarkMessagesAsReadBetweenDates(System.Guid sessionId, System.DateTime from, System.DateTime to);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        int MarkMessagesAsReadFromDate(System.Guid sessionId, System.DateTime from);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        System.Collections.Generic.IEnumerable<ZenneNia.API.IncomingMessage> GetOptOutMessages(System.Guid sessionId, int count);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        System.Collections.Generic.IEnumerable<ZenneNia.API.IncomingMessage> GetOptOutMessagesBetweenDates(System.Guid sessionId, System.DateTime from, System.DateTime to);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        System.Collections.Generic.IEnumerable<ZenneNia.API.IncomingMessage> GetOptOutMessagesFromDate(System.Guid sessionId, System.DateTime from);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        int MarkOptOutMessagesAsRead(System.Guid sessionId, int count);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        int MarkOptOutMessagesAsReadBetweenDates(System.Guid sessionId, System.DateTime from, System.DateTime to);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute()]
        int MarkOptOutMessagesAsReadFromDate(System.Guid sessionId, System.DateTime from);
    }
}
