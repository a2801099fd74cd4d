<%@ WebService Language="C#" Class="Services.RunsService" %>
