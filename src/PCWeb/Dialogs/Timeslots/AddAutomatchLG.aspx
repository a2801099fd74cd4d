<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.Timeslots.AddAutomatchLG" Title="Automatch Load Generators" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updatePanelTimeslots" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblReserve" runat="server" Text="Reserve" />
            <telerik:RadNumericTextBox ID="numericLgAmount" runat="server" MinValue="1" Value="1" />
            <asp:Label ID="lblReserve2" runat="server" Text="load generators" />
            <asp:Label ID="lblLocation" runat="server" Text="Location:" />
            <telerik:RadComboBox ID="cmbLocation" runat="server" DataTextField="Name" DataValueField="Id" />
            <asp:Label ID="lblAttributes" runat="server" Text="Attributes:" />
            <telerik:RadComboBox ID="cmbAttributes" runat="server" CheckBoxes="true" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
</asp:Content>
