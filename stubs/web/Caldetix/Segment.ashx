<%@ WebHandler Language="C#" Class="StubServices.Caldetix.CaldetixSegmentService" %>
