<%@ WebService Language="C#" Class="SMSCenterWebService.IncomingServices.Ralrovan.Popup.DispatchSMS" %>
