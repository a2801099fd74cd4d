<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Hosts.HostCheckResults" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Refresh" OnClick="btnRefresh_Click" />
    <telerik:RadGrid ID="gridView" runat="server" AutoGenerateColumns="false">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn UniqueName="Check" DataField="Check" HeaderText="Check" />
                <telerik:GridBoundColumn UniqueName="Result" DataField="Result" HeaderText="Result" />
                <telerik:GridBoundColumn UniqueName="Details" DataField="Details" HeaderText="Details" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Table ID="ServerErrorPage" runat="server">
        <asp:TableRow><asp:TableCell><asp:Label ID="lblErrorTitle" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableCell><asp:Label ID="lblError" runat="server" /></asp:TableCell></asp:TableRow>
    </asp:Table>
</asp:Content>
