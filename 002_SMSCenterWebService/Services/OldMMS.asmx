<%@ WebService Language="C#" CodeBehind="MMS.asmx.cs" Class="SMSCenterWebService.IncomingServices.Ralrovan.OldMmsDeliveryReport" %>
