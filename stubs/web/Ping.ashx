<%@ WebHandler Language="C#" Class="StubServices.Host.Ping" %>
