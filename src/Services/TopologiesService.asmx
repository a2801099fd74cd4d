<%@ WebService Language="C#" Class="Services.TopologiesService" %>
