<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.ReportCompletion" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Label ID="lblReportCompletionTitle" runat="server" Text="Report completion" />
<wc:Progress ID="progressBar" runat="server" />
<telerik:RadListView ID="RadListView1" runat="server">
    <ItemTemplate>
        <div class="nextStep"><%# GetStageIcon(Container.DataItem) %> <%# GetStageTitle(Container.DataItem) %> <%# GetStageDescription(Container.DataItem) %></div>
    </ItemTemplate>
</telerik:RadListView>
