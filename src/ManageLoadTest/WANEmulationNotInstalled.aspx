<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.WANEmulationNotInstalled" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblDuplicateInstr" runat="server" Text="WAN emulation is not installed." />
    <asp:Button ID="btnCancel" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
