<%@ WebService Language="C#" Class="SMSCenterWebService.IncomingServices.Ralrovan._2313.DispatchSMS" %>
