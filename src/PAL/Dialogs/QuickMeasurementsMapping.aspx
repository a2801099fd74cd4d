<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.QuickMeasurementsMapping" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <table width="100%">
        <tr>
            <td valign="top" style="width:180px">
                <asp:UpdatePanel ID="TreeUpdatePanel" runat="server">
                    <ContentTemplate>
                        <telerik:RadTreeView ID="RadTreeView1" runat="server" OnNodeClick="RadTreeView1_NodeClick" OnClientNodeClicked="onNodeClicked" />
                        <asp:HiddenField ID="hidSelectedNode" runat="server" Value="Mapping" />
                    </ContentTemplate>
                </asp:UpdatePanel>
            </td>
            <td valign="top">
                <asp:PlaceHolder ID="ControlsPlaceHolder" runat="server" />
            </td>
        </tr>
    </table>
    <asp:Label ID="lblCreateMessagesTitle" runat="server" Text="Messages:" />
    <asp:Label ID="lblGeneralNote" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelButtons" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <div id="divActionsPane" runat="server" class="DialogButtons">
                <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
                <asp:Button ID="btnSave" runat="server" Text="Map" OnClick="btnSave_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Close" OnClick="btnClose_Click" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
