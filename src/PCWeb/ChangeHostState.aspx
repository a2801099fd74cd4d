<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ChangeHostState" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel" runat="server"><ContentTemplate>
        <asp:DropDownList ID="ddlHostState" runat="server">
            <asp:ListItem Value="Operational">Operational</asp:ListItem>
            <asp:ListItem Value="Non_Operational">Non-operational</asp:ListItem>
            <asp:ListItem Value="Unavailable">Unavailable</asp:ListItem>
        </asp:DropDownList>
        <asp:Button ID="btnSetHostState" runat="server" Text="OK" OnClick="btnSetHostState_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" />
    </ContentTemplate></asp:UpdatePanel>
</asp:Content>
