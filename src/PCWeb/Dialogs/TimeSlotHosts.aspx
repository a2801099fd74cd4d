<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.TimeSlotHosts" Title="Timeslot Hosts" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadGrid ID="RadGridHosts" runat="server" AutoGenerateColumns="false" OnNeedDataSource="RadGridHosts_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="Purpose" HeaderText="Purpose" UniqueName="Purpose" />
                <telerik:GridBoundColumn DataField="Requested" HeaderText="Requested" UniqueName="Requested" />
                <telerik:GridBoundColumn DataField="Actual" HeaderText="Actual" UniqueName="Actual" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
</asp:Content>
