<%@ WebService Language="C#" Class="IXVEVO.PC.Web.UI.UserSite.Services.Trend" %>
