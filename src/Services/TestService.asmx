<%@ WebService Language="C#" Class="Services.TestService" %>
