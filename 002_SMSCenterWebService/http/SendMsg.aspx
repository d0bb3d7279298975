<%@ Page Language="C#" AutoEventWireup="true" Inherits="SMSCenterWebService.http.SendMsg" %>
