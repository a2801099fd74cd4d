<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.RTS.RTSettings" %>
<%@ Register TagPrefix="uc" TagName="Tabs" Src="~/RTS/RTSettingsTabDataInfo.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePaneToolBar" runat="server">
        <ContentTemplate>
            <table>
                <tr>
                    <td><telerik:RadTreeView ID="NavTree" runat="server" /></td>
                    <td><uc:Tabs ID="Tabs" runat="server" /></td>
                </tr>
                <tr id="trHints" runat="server">
                    <td colspan="2"><asp:Label ID="lblHintTxt" runat="server" /> <asp:Label ID="lblHint1" runat="server" /> <asp:Label ID="lblHint2" runat="server" /></td>
                </tr>
            </table>
            <asp:Label ID="lblNotes" runat="server" />
            <input type="hidden" id="hidJson" name="hidJson" />
            <input type="hidden" id="hidJsonRunLogic" name="hidJsonRunLogic" />
            <asp:HiddenField ID="hidSelectedTab" runat="server" />
            <asp:HiddenField ID="hidIsChangeWasMade" runat="server" />
            <asp:Button ID="btnRefresh" runat="server" Text="Refresh" style="display:none" />
            <div>
                <asp:Button ID="btnApply" runat="server" Text="Apply" style="display:none" />
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
                <asp:Button ID="btnDefaults" runat="server" Text="Use Defaults" />
                <asp:Button ID="btnClose" runat="server" Text="Close" OnClick="btnClose_Click" />
                <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
