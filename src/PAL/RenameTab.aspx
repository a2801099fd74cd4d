<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.RenameTab" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="panel1" runat="server" DefaultButton="btnOK">
        <asp:Label ID="lblTab" runat="server" Text="Name:" />
        <asp:TextBox ID="txtTabName" runat="server" MaxLength="50" />
        <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtTabName" />
        <asp:RequiredFieldValidator ID="RVTabName" runat="server" ControlToValidate="txtTabName" Display="Dynamic" ValidationGroup="RenameTab" />
        <div class="DialogButtons">
            <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" ValidationGroup="RenameTab" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="GetRadWindow().Close(); return false;" />
        </div>
    </asp:Panel>
</asp:Content>
