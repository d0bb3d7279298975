<%@ WebService Language="C#" Class="SMSCenterWebService.IncomingServices.Avea._2313.PimsPartnerSmsNotification" %>
