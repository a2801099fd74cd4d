<%@ Application Language="C#" Inherits="IXVEVO.PC.Web.UI.UserSite.Global" %>
