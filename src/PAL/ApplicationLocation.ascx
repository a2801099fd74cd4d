<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.ApplicationLocation" %>
<%@ Register TagPrefix="uc" TagName="ApplicationLocationIPs" Src="~/PAL/ApplicationLocationIPs.ascx" %>
<%@ Register TagPrefix="uc" TagName="ApplicationLocationURLs" Src="~/PAL/ApplicationLocationURLs.ascx" %>
<asp:Label ID="lblTitle" runat="server" Text="Locations" />
<asp:Label ID="lblDescription" runat="server" Text="The address ranges and the URLs of the application" />
<uc:ApplicationLocationIPs ID="ApplicationLocationIPsControl" runat="server" />
<uc:ApplicationLocationURLs ID="ApplicationLocationURLsControl" runat="server" />
