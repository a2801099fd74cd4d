<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ItemFilterPanel" %>
<asp:PlaceHolder ID="serverFilter" runat="server">
    <telerik:RadComboBox ID="availableFilters" runat="server" AutoPostBack="true" OnSelectedIndexChanged="AvailableFilters_SelectedIndexChanged" /><asp:Literal ID="lblFilter" runat="server" />
    <asp:PlaceHolder ID="filters" runat="server" />
</asp:PlaceHolder>
<asp:PlaceHolder ID="clientFilter" runat="server">
    <telerik:RadComboBox ID="availableFiltersPH" runat="server" /><div id="filterHolder" runat="server"><asp:Literal ID="lblFilterPH" runat="server" /></div>
</asp:PlaceHolder>
