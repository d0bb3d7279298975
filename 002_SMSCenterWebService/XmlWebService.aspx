<%@ Page Language="C#" AutoEventWireup="false" Inherits="ZenneNia.XmlWebService.XmlWebService" %>
