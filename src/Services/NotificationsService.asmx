<%@ WebService Language="C#" Class="Services.NotificationsService" %>
