<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.LastRuns" %>
<div id="lastRuns_<%= ClientID %>"></div>
