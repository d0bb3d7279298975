<%@ WebHandler Language="C#" Class="StubServices.Caldetix.CaldetixConfirmTcknService" %>
