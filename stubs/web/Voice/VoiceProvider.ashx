<%@ WebHandler Language="C#" Class="StubServices.Voice.VoiceProviderHandler" %>
