<%@ Page Language="C#" AutoEventWireup="false" Inherits="SMSCenterWebService.VoiceMessage.VoiceMessage1" %>
