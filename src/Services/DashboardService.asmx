<%@ WebService Language="C#" Class="Services.DashboardService" %>
