<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Views.TrafficView" %>
<asp:Label ID="comparingToMesage" runat="server" />
<div id="divMain" runat="server">
    <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" />
    <asp:Button ID="btnPageSizeChange" runat="server" Style="display:none" OnClick="btnPageSizeChange_Click" />
</div>
<div id="divErr" runat="server" style="display:none"><asp:Label ID="lblErr" runat="server" /></div>
