<%@ WebService Language="C#" Class="SMSCenterWebService.IncomingServices.Ralrovan.AsyncRespServer" %>
