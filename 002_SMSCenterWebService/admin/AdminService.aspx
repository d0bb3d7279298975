<%@ Page Language="C#" AutoEventWireup="true" Inherits="SMSCenterWebService.admin.AdminService" %>
