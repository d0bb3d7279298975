<%@ WebService Language="C#" Class="PimsPartnerSmsNotification3396" %>
