<%@ Application Language="C#" Inherits="ZenneNia.Global" %>
