<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.TestHistory" %>
<div id="testHistory_<%= ClientID %>"></div>
