<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.VirtualHosts" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="listVHostsUpdatePanel" runat="server">
        <ContentTemplate>
            <asp:Table ID="listVHosts" runat="server" />
            <asp:HiddenField ID="lblHostNumber" runat="server" />
            <asp:Button ID="btnRefresh" runat="server" style="display:none" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnSelectAll" runat="server" Text="Select all" OnClick="btnSelectAll_Click" />
    <asp:Button ID="btnClearAll" runat="server" Text="Clear all" OnClick="btnClearAll_Click" />
    <asp:Button ID="btnAddHost" runat="server" Text="Add load generators" OnClientClick="return false;" />
    <asp:Label ID="lblWhatIsLG" runat="server" />
    <asp:Label ID="lblDescription" runat="server" />
    <asp:Button ID="btnOk" runat="server" Text="OK" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</asp:Content>
