<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.CreateNewPerspective" Title="New Perspective" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Panel ID="PanelCreateNewPerspective" runat="server">
                <asp:Label ID="lblPerspectiveNameTitle" runat="server" Text="Name:" />
                <asp:TextBox ID="txtNewPerspectivName" runat="server" MaxLength="255" />
                <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender1" runat="server" TargetControlID="txtNewPerspectivName" />
                <asp:Label ID="lblMessagesTitle" runat="server" />
                <asp:Label ID="lblMessages" runat="server" />
                <asp:RequiredFieldValidator ID="RVMonitorprofileName" runat="server" ControlToValidate="txtNewPerspectivName" Display="Dynamic" />
            </asp:Panel>
            <asp:Button ID="btnCreateNewOK" runat="server" Text="OK" OnClick="btnCreateNew_Click" />
            <asp:Button ID="btnCreateNewCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" CausesValidation="false" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
