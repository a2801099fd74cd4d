<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.EditTrendViewInfoControl" %>
<asp:Panel ID="panel1" runat="server">
    <asp:Label ID="lblAddViewTitle" runat="server" Text="Rename view" />
    <asp:Label ID="lblView" runat="server" Text="View name:" />
    <asp:TextBox ID="txtViewName" runat="server" MaxLength="50" />
    <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtViewName" />
    <asp:RequiredFieldValidator ID="RFVName" runat="server" ControlToValidate="txtViewName" ValidationGroup="EditView" Display="Dynamic" ErrorMessage="Enter a view name" />
    <asp:Label ID="lblError" runat="server" />
</asp:Panel>
<asp:Button ID="btnOK" runat="server" Text="OK" ValidationGroup="EditView" OnClick="btnOK_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" />
