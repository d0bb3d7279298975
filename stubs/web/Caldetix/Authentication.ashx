<%@ WebHandler Language="C#" Class="StubServices.Caldetix.CaldetixAuthenticationService" %>
