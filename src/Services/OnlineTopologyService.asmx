<%@ WebService Language="C#" Class="Services.OnlineTopologyService" %>
