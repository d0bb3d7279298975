<%@ WebService Language="C#" Class="SMSCenterWebService.IncomingServices.Ralrovan._5650.DispatchSMS" %>
