<%@ WebHandler Language="C#" Class="StubServices.Incoming.RestReceiver" %>
