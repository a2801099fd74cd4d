<%@ WebService Language="C#" Class="Services.TopologyDesignerService" %>
