<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.HostNumber" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblHeader" runat="server" Text="Add automatch load generators" />
    <asp:Label ID="lblAdd" runat="server" Text="Add" />
    <asp:TextBox ID="txtLoadGeneratorsNumber" runat="server" Text="1" />
    <ajaxToolkit:FilteredTextBoxExtender ID="ftbeLoadGeneratorsNumber" runat="server" TargetControlID="txtLoadGeneratorsNumber" FilterType="Numbers" />
    <asp:Label ID="lblLoadGenerators" runat="server" Text="load generators" />
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
