<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Views.TopologyView" %>
<asp:Repeater ID="topologiesRepeater" runat="server" OnItemDataBound="topologiesRepeater_ItemDataBound">
    <ItemTemplate><div class="topology">Load test <%# Eval("Key") %>: <%# string.Join(", ", (string[])Eval("Value")) %></div></ItemTemplate>
</asp:Repeater>
<asp:Label ID="noTopology" runat="server" Text="No topology" />
