<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.MonitorProfileEditMonitor" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelTitle" runat="server">
        <ContentTemplate><asp:Label ID="lblEditMonitorTitle" runat="server" /></ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelMonitorProperties" runat="server">
        <ContentTemplate><asp:PlaceHolder ID="PlaceholderMonitorProperties" runat="server" /></ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelGetCounters" runat="server">
        <ContentTemplate>
            <asp:Button ID="BtnGetCounters" runat="server" Text="Get counters" OnClick="BtnGetCounters_Click" />
            <wc:PostBackCommandButton ID="PostBackCommandGetCounters" runat="server" CommandName="GetCounters" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelMonitorCounters" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Panel ID="Counters" runat="server"><asp:PlaceHolder ID="PlaceholderMonitorCounters" runat="server" /></asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:UpdatePanel ID="PanelSubmitButtons" runat="server">
        <ContentTemplate>
            <asp:Button ID="BtnSave" runat="server" Text="Save" OnClick="BtnSave_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="window.close();return false;" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
