<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.CombTree" %>
<telerik:RadComboBox ID="ComboTree" runat="server">
    <ItemTemplate>
        <telerik:RadButton ID="combTreeRefreshButton" runat="server" Text="Refresh" />
        <telerik:RadTreeView ID="TreeInCombo" runat="server" />
    </ItemTemplate>
    <Items>
        <telerik:RadComboBoxItem Text="" />
    </Items>
</telerik:RadComboBox>
