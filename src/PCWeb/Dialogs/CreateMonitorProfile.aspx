<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.CreateMonitorProfile" Title="Monitor Profile" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="PanelCreate" runat="server">
        <asp:UpdatePanel ID="UpdatePanel2" runat="server">
            <ContentTemplate>
                <table>
                    <tr><td><asp:Label ID="lblAsterisk" runat="server" Text="*" /><asp:Label ID="lblName" runat="server" Text="Name:" /></td>
                        <td><asp:TextBox ID="txtName" runat="server" MaxLength="255" />
                            <asp:RequiredFieldValidator ID="RVMonitorprofileName" runat="server" ControlToValidate="txtName" Display="Dynamic" /></td></tr>
                    <tr id="trMPTree" runat="server"><td><asp:Label ID="Label1" runat="server" Text="*" /><asp:Label ID="lblMonitorProfile" runat="server" Text="Folder:" /></td>
                        <td><asp:PlaceHolder ID="placeHolderMonitorProfile" runat="server" /></td></tr>
                    <tr><td><asp:Label ID="lblDescription" runat="server" Text="Description:" /></td>
                        <td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
                </table>
                <asp:Label ID="lblMessagesTitle" runat="server" />
                <asp:Label ID="lblMessages" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnCreate_Click" />
    <asp:Button ID="btnClose" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" CausesValidation="false" />
</asp:Content>
