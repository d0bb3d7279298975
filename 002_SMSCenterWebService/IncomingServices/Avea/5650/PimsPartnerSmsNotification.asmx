<%@ WebService Language="C#" Class="SMSCenterWebService.IncomingServices.Avea._5650.PimsPartnerSmsNotification" %>
