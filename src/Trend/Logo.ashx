<%@ WebHandler Language="C#" Class="IXVEVO.PC.Web.UI.UserSite.Trend.Logo" %>
