<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.CommandLine" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblCmdTitle" runat="server" Text="Command line:" />
    <asp:TextBox ID="txtCommandLine" runat="server" />
    <telerik:RadComboBox ID="cmbCommandLine" runat="server">
        <Items>
            <telerik:RadComboBoxItem Text="Apply to this group" Value="0" Selected="true" />
            <telerik:RadComboBoxItem Text="Replace in all groups" Value="1" />
            <telerik:RadComboBoxItem Text="Append to all groups" Value="2" />
        </Items>
    </telerik:RadComboBox>
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
