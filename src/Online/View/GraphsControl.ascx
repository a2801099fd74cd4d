<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.Online.GraphsControl" %>
<asp:UpdatePanel ID="GraphsUpdatePanel" runat="server">
    <ContentTemplate><div id="onlineClientGraphs" runat="server"></div></ContentTemplate>
</asp:UpdatePanel>
