<%@ WebService Language="C#" Class="StubServices.Incoming.Receiver" %>
