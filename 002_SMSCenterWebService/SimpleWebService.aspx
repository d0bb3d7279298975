<%@ Page Language="C#" AutoEventWireup="false" Inherits="ZenneNia.SimpleWebService.SimpleWebService" %>
