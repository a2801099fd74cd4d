<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.DownloadApplications" %>
<%@ Register TagPrefix="dl" Namespace="IXVEVO.PC.Web.UI.UserSite.Downloads" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<dl:DownloadsControl ID="DownloadsControl" runat="server" />
