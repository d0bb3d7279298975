<%@ WebHandler Language="C#" Class="StubServices.Caldetix.CaldetixSimCardChangeDateService" %>
