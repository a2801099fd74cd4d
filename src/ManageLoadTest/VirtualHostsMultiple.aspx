<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.VirtualHostsMultiple" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="Label3" runat="server" Text="Add or remove load generators in several groups." />
    <asp:Label ID="Label1" runat="server" Text="Load generators" />
    <div style="overflow-y:<%# hostsScrollOverflowY %>"><asp:Table ID="TblVHosts" runat="server" /></div>
    <asp:Button ID="btnAddHost" runat="server" Text="Add load generators" OnClientClick="return false;" />
    <asp:Label ID="Label2" runat="server" Text="Groups" />
    <div style="overflow-y:<%# groupsScrollOverflowY %>"><asp:Table ID="TblGroups" runat="server" /></div>
    <asp:UpdatePanel ID="ButtonsUpdatePanel" runat="server">
        <ContentTemplate>
            <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
            <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" />
            <asp:HiddenField ID="hidSelectedHosts" runat="server" />
            <asp:HiddenField ID="hidSelectedGroups" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
    <asp:HiddenField ID="hidHostsCount" runat="server" />
    <asp:HiddenField ID="hidGroupsCount" runat="server" />
    <asp:HiddenField ID="hidVHostNumber" runat="server" />
    <asp:Button ID="btnRefresh" runat="server" style="display:none" />
</asp:Content>
