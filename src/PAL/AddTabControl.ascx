<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.AddTabControl" %>
<asp:Panel ID="Panel1" runat="server">
    <asp:Label ID="lblAddTabTitle" runat="server" Text="Add tab" />
    <asp:Label ID="lblTab" runat="server" Text="Name:" />
    <asp:TextBox ID="txtTabName" runat="server" MaxLength="50" />
    <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtTabName" />
    <asp:RequiredFieldValidator ID="RFVName" runat="server" ControlToValidate="txtTabName" Display="Dynamic" ValidationGroup="AddTab" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" ValidationGroup="AddTab" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="return false;" />
</asp:Panel>
