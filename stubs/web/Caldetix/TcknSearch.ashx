<%@ WebHandler Language="C#" Class="StubServices.Caldetix.CaldetixTcknSearchService" %>
