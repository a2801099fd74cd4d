<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.SLA.WizardTransactionStep" %>
<h3><asp:Label ID="Title" runat="server" Text="Transactions" /></h3>
<asp:Label ID="transactionsTitle" runat="server" Text="Select the transactions that the SLA covers." />
<asp:Label ID="transactionsSubTitle" runat="server" />
<table>
    <tr><td><asp:Label ID="Label1" runat="server" Text="Available transactions" /></td><td><asp:Label ID="lblTitleSelectedTransactions" runat="server" Text="Selected transactions" /></td></tr>
    <tr>
        <td><telerik:RadListBox ID="listAvailableTransactions" runat="server" TransferToID="listSelectedTransactions" SelectionMode="Multiple" /></td>
        <td><telerik:RadListBox ID="listSelectedTransactions" runat="server" SelectionMode="Multiple" /></td>
    </tr>
</table>
