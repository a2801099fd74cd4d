<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.EditViewInfoControl" %>
<asp:Panel ID="panel1" runat="server">
    <asp:Label ID="lblAddViewTitle" runat="server" Text="View name" />
    <asp:Label ID="lblView" runat="server" Text="Name:" />
    <asp:TextBox ID="txtViewName" runat="server" MaxLength="100" />
    <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtViewName" />
    <asp:RequiredFieldValidator ID="RFVName" runat="server" ControlToValidate="txtViewName" Display="Dynamic" ValidationGroup="ViewName" />
    <asp:Label ID="lblError" runat="server" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" ValidationGroup="ViewName" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="return false;" />
</asp:Panel>
