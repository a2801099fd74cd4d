<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.CombTree" %>
<telerik:RadComboBox ID="ComboTree" runat="server">
    <Items>
        <telerik:RadComboBoxItem Text="" />
    </Items>
    <ItemTemplate>
        <telerik:RadTreeView ID="TreeInCombo" runat="server" />
        <telerik:RadButton ID="combTreeRefreshButton" runat="server" Text="Refresh" />
    </ItemTemplate>
</telerik:RadComboBox>
