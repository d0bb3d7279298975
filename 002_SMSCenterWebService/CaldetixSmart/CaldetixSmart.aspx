<%@ Page Language="C#" AutoEventWireup="false" Inherits="SMSCenterWebService.CaldetixSmart.CaldetixSmart1" %>
