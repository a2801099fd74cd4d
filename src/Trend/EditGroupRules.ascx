<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.EditGroupRules" %>
<asp:UpdatePanel ID="updatePanelRules" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:TextBox ID="txtNewRule" runat="server" />
        <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="ValidateRule" />
        <asp:ListBox ID="lstGroupRules" runat="server" />
        <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClientClick="return false;" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="return false;" />
        <asp:HiddenField ID="Hid_GroupHasRules" runat="server" />
        <asp:HiddenField ID="Hid_GroupRules" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
