<%@ Page Language="C#" AutoEventWireup="false" Inherits="SMSCenterWebService.AddressBook.AddressBook1" %>
