<%@ Page Language="C#" AutoEventWireup="true" Async="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.GroupDialogs.EditGroupDialog" Title="Group" %>
<%@ Register TagPrefix="uc" TagName="CombTree" Src="~/ManageLoadTest/Controls/CombTree.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:HiddenField ID="hRunId" runat="server" />
    <asp:HiddenField ID="hAction" runat="server" />
    <asp:HiddenField ID="hGroupName" runat="server" />
    <asp:UpdatePanel ID="GroupDataPanel" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="GroupToolbar" runat="server" OnButtonClick="GroupToolbar_ButtonClick">
                <Items>
                    <telerik:RadToolBarButton runat="server" CommandName="RST" Text="Runtime settings" />
                    <telerik:RadToolBarButton runat="server" CommandName="ViewScript" Text="View script" />
                    <telerik:RadToolBarButton runat="server" CommandName="RefreshNow" Text="Refresh" />
                </Items>
            </telerik:RadToolBar>
            <table>
                <tr><td>Name:</td><td><asp:TextBox ID="txtGroupName" runat="server" Text="<%# GroupName %>" />
                    <ajaxToolkit:FilteredTextBoxExtender ID="filtertxtGroupNameExtender" runat="server" TargetControlID="txtGroupName" /></td></tr>
                <tr><td>Script:</td><td><uc:CombTree ID="cbxScripts" runat="server" RootId="2" EntityTreeBL="IXVEVO.PC.BL.Tree.IScriptTreeBL, IXVEVO.PC.BL" TreeWebMethod="GetNodes" TreeWebPath="EditGroupDialog.aspx" />
                    <asp:TextBox ID="txtScript" runat="server" ReadOnly="true" Text="<%# Group.Script.Name %>" /></td></tr>
                <tr><td>Vusers:</td><td><asp:TextBox ID="txtVusers" runat="server" Text="<%# Group.VUsersNumber %>" />
                    <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender2" runat="server" TargetControlID="txtVusers" FilterType="Numbers" /></td></tr>
                <tr id="vudsModeRow" runat="server"><td>VUDs:</td><td><site:CheckBoxHPX ID="cbIsVUDsMode" runat="server" Text="Use VUDs" /></td></tr>
                <tr><td>Load generators:</td><td><asp:LinkButton ID="lnkLGs" runat="server" Text="<%# GroupLGs %>" OnClick="lnkLGs_Click" />
                    <asp:TextBox ID="txtHostsCount" runat="server" ReadOnly="true" Text="<%# Group.Hosts.Count %>" />
                    <asp:TextBox ID="txtLGs" runat="server" ReadOnly="true" Text="<%# GroupLGs %>" /></td></tr>
                <tr><td>Command line:</td><td><asp:TextBox ID="txtCommandLine" runat="server" Text="<%# Group.CommandLine %>" /></td></tr>
            </table>
            <asp:BulletedList ID="lbValidity" runat="server" />
            <asp:HiddenField ID="hPopupTarget" runat="server" />
            <ajaxToolkit:ModalPopupExtender ID="pnlHosts_ModalPopupExtender" runat="server" TargetControlID="hPopupTarget" PopupControlID="pnlHosts" />
            <asp:Panel ID="pnlHosts" runat="server">
                <telerik:RadListBox ID="lbAvailableHosts" runat="server" AllowTransfer="true" TransferToID="lbSelectedHosts" DataTextField="Name" DataValueField="Name" />
                <telerik:RadListBox ID="lbSelectedHosts" runat="server" DataTextField="Name" DataValueField="Name" />
                <asp:Button ID="btnAssign" runat="server" Text="Assign" OnClick="btnAssign_Click" />
                <asp:Button ID="btnHide" runat="server" Text="Cancel" OnClick="btnHide_Click" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClick="btnCancel_Click" OnClientClick="window.close();return false;" />
</asp:Content>
