<%@ WebHandler Language="C#" Class="StubServices.Incoming.VodafoneSmsGateway" %>
