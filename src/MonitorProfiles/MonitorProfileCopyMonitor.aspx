<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.MonitorProfileCopyMonitor" %>
<%@ Register TagPrefix="uc" TagName="EntityTreeControl" Src="~/ManageLoadTest/Controls/EntityTreeControl.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updatePanel" runat="server">
        <ContentTemplate>
            <uc:EntityTreeControl ID="_uiMonitorProfileTreeSelectionControl" runat="server" RootId="4000" MultipleSelect="true" HideApplySelectionToolbarButton="true"
                EntityTreeBL="IXVEVO.PC.BL.Tree.IMonitorProfilesTreeBL, IXVEVO.PC.BL" WebServicePath="~/MonitorProfiles/MonitorProfileCopyMonitor.aspx" WebServiceMethod="GetMonitors" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <div id="divActionsPane" runat="server">
        <asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
        <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    </div>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
</asp:Content>
