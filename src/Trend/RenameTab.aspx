<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.RenameTab" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="panel1" runat="server">
        <asp:Label ID="lblTab" runat="server" Text="Tab name:" />
        <asp:TextBox ID="txtTabName" runat="server" MaxLength="50" />
        <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtTabName" />
        <asp:RequiredFieldValidator ID="RVTabName" runat="server" ControlToValidate="txtTabName" Display="Dynamic" />
    </asp:Panel>
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
