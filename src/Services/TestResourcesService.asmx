<%@ WebService Language="C#" Class="Services.TestResourcesService" %>
