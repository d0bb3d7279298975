<%@ WebHandler Language="C#" Class="StubServices.Caldetix.CaldetixUdmService" %>
