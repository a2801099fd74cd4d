<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.WANEmulationSettings" Title="WAN emulation" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:ObjectDataSource ID="os" runat="server" TypeName="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.WANEmulationSettings" SelectMethod="GetLTHostsDT" />
    <asp:UpdatePanel ID="UpdatePanelGrid" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <wc:FilteredGridView ID="gridview" runat="server" DataSourceID="os" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" PageSize="10">
                <Columns>
                    <asp:BoundField DataField="HostName" HeaderText="Host" SortExpression="HostName" />
                    <asp:BoundField DataField="LocationName" HeaderText="Location" SortExpression="LocationName" />
                    <asp:BoundField DataField="Enabled" HeaderText="Enabled" SortExpression="Enabled" />
                </Columns>
            </wc:FilteredGridView>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelEmulationInfo" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="lblEmulationInfo" runat="server" />
            <asp:CheckBox ID="chkEnable" runat="server" Text="Enable WAN emulation" AutoPostBack="true" OnCheckedChanged="chkEnable_CheckedChanged" />
            <asp:Label ID="lblLocationName" runat="server" Text="Location name" />
            <asp:TextBox ID="txtLocationName" runat="server" OnTextChanged="txtLocationName_TextChanged" />
            <asp:Button ID="btnAdvanced" runat="server" Text="Advanced" UseSubmitBehavior="false" />
            <asp:Button ID="btnSaveChanges" runat="server" Text="Save" OnClick="btnSaveEdit_Click" />
            <asp:Button ID="btnResetChanges" runat="server" Text="Reset" OnClick="btnRestore_Click" />
            <asp:HiddenField ID="HiddenFieldConfigXML" runat="server" />
            <asp:HiddenField ID="HiddenFieldEmulationXML" runat="server" />
            <asp:HiddenField ID="HiddenFieldIpListCount" runat="server" />
            <asp:HiddenField ID="HidIsChangeWasMade" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
