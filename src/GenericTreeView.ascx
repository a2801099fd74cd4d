<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.GenericTreeView" %>
<telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
    <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick" />
    <telerik:RadTextBox ID="RadTextBox1" runat="server" />
    <telerik:RadTreeView ID="RadTreeView1" runat="server" />
    <telerik:RadDropDownTree ID="RadDropDownTree1" runat="server" Visible="false" />
    <asp:HiddenField ID="HiddenSelectedNodeUniqueId" runat="server" />
    <asp:HiddenField ID="HidIsPasteEnabled" runat="server" />
</telerik:RadAjaxPanel>
