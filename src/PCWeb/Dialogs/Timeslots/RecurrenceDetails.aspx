<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.Timeslots.RecurrenceDetails" Title="Recurrence" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updatePanelTimeslots" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblRecurrence" runat="server" Text="Recurrence:" />
            <asp:RadioButtonList ID="radioListRecurrencePeriodicity" runat="server" AutoPostBack="true">
                <asp:ListItem Text="None" Value="0" />
                <asp:ListItem Text="Daily" Value="1" />
                <asp:ListItem Text="Weekly" Value="2" />
            </asp:RadioButtonList>
            <asp:Table ID="tblOccurrences" runat="server">
                <asp:TableRow><asp:TableCell>
                    <asp:Label ID="lblEndAfter" runat="server" Text="End after" />
                    <telerik:RadNumericTextBox ID="recurrenceOccurrencies" runat="server" MinValue="1" />
                    <asp:Label ID="lblEndAfter2" runat="server" Text="occurrences" />
                </asp:TableCell></asp:TableRow>
            </asp:Table>
            <asp:Label ID="lblNote1" runat="server" />
            <asp:Label ID="lblNote2" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
</asp:Content>
