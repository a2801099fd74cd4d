<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.StdReportFilter" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<div>
    <asp:Label ID="lblProjects" runat="server" Text="Projects" />
    <asp:TextBox ID="txtProjects" runat="server" ReadOnly="true" />
    <asp:Button ID="btnProjectSelect" runat="server" Text="..." OnClientClick="return false;" />
    <div id="divProjects" runat="server" visible="false">
        <telerik:RadComboBox ID="comboProjects" runat="server" CheckBoxes="true" />
    </div>
    <asp:HiddenField ID="hidUserSelectedProjects" runat="server" />
</div>
<div>
    <asp:Label ID="lblTimeFrame" runat="server" Text="Time frame" />
    <div id="divTimeFrame" runat="server"><wc:DateRangePicker ID="DateRangePicker1" runat="server" /></div>
</div>
<div>
    <asp:Label ID="lblAccounts" runat="server" Text="Cloud accounts" />
    <div id="divAccounts" runat="server">
        <telerik:RadComboBox ID="comboAccounts" runat="server" CheckBoxes="true" />
    </div>
</div>
<asp:Button ID="btnGenerate" runat="server" Text="Generate" />
