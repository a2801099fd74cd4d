<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Hosts.HostProcesses" %>
<%@ Register TagPrefix="site" Namespace="IXVEVO.PC.Web.UI.UserSite" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePaneToolBar" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton CommandName="Refresh" Text="Refresh" />
                    <site:AuthorizationToolBarButton ID="imgKillProcess" runat="server" CommandName="KillProcess" Text="End process" />
                </Items>
            </telerik:RadToolBar>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:HiddenField ID="hidProcessID" runat="server" />
    <telerik:RadGrid ID="gridView" runat="server" AutoGenerateColumns="false" ClientSettings-Selecting-AllowRowSelect="true">
        <MasterTableView DataKeyNames="PID">
            <Columns>
                <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                <telerik:GridBoundColumn UniqueName="ProcessorTime" DataField="ProcessorTime" HeaderText="CPU (%)" />
                <telerik:GridBoundColumn UniqueName="MemUsage" DataField="MemUsage" HeaderText="Memory (KB)" />
                <telerik:GridBoundColumn UniqueName="ElapsedTime" DataField="ElapsedTime" HeaderText="Elapsed time" />
                <telerik:GridBoundColumn UniqueName="PID" DataField="PID" HeaderText="PID" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:ObjectDataSource ID="ds" runat="server" />
    <asp:Table ID="ServerErrorPage" runat="server">
        <asp:TableRow><asp:TableCell><asp:Label ID="lblErrorTitle" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableCell><asp:Label ID="lblError" runat="server" /></asp:TableCell></asp:TableRow>
    </asp:Table>
</asp:Content>
