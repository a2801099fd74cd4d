<%@ WebService Language="C#" Class="Services.OnlineGraphsService" %>
