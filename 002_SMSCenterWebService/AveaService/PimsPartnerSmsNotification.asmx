<%@ WebService Language="C#" Class="SMSCenterWebService.AveaService.PimsPartnerSmsNotification" %>
