<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.PerformanceLifecycleModule" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:HiddenField ID="hidHelpUrl" runat="server" />
    <telerik:RadAjaxPanel ID="reportsPanel" runat="server">
        <telerik:RadSplitter ID="splitReports" runat="server">
            <telerik:RadPane ID="pnlTrendingReports" runat="server">
                <asp:Label ID="trendReports" runat="server" Text="Trend reports" />
                <asp:Label ID="Label1" runat="server" Text="The five trend reports changed last" />
                <asp:Label ID="Label2" runat="server" />
                <asp:Label ID="Label3" runat="server" />
                <telerik:RadToolBar ID="toolbarTrending" runat="server" OnButtonClick="OnToolbarButtonClick">
                    <Items>
                        <telerik:RadToolBarButton CommandName="RefreshTrending" Text="Refresh" />
                    </Items>
                </telerik:RadToolBar>
                <telerik:RadGrid ID="trendReportsGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnNeedDataSource="TrendGrid_NeedDataSource" OnItemDataBound="TrendGrid_ItemDataBound">
                    <MasterTableView>
                        <Columns>
                            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                            <telerik:GridBoundColumn UniqueName="ID" DataField="ID" HeaderText="ID" />
                            <telerik:GridBoundColumn UniqueName="Owner" DataField="Owner" HeaderText="Owner" />
                            <telerik:GridBoundColumn UniqueName="LastModified" DataField="LastModified" HeaderText="Last modified" />
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
            </telerik:RadPane>
            <telerik:RadPane ID="pnlPALReports" runat="server">
                <asp:Label ID="palReportsLbl" runat="server" Text="Production analysis reports" />
                <asp:Label ID="Label4" runat="server" Text="The five reports created last" />
                <asp:Label ID="Label5" runat="server" />
                <asp:Label ID="Label6" runat="server" />
                <telerik:RadToolBar ID="toolbarPAL" runat="server" OnButtonClick="OnToolbarButtonClick">
                    <Items>
                        <telerik:RadToolBarButton CommandName="RefreshPAL" Text="Refresh" />
                    </Items>
                </telerik:RadToolBar>
                <telerik:RadGrid ID="palReportsGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnNeedDataSource="PALGrid_NeedDataSource" OnItemDataBound="PalGrid_ItemDataBound">
                    <MasterTableView>
                        <Columns>
                            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                            <telerik:GridBoundColumn UniqueName="Id" DataField="Id" HeaderText="ID" />
                            <telerik:GridBoundColumn UniqueName="Responsible" DataField="Responsible" HeaderText="Owner" />
                            <telerik:GridBoundColumn UniqueName="CreationDate" DataField="CreationDate" HeaderText="Created" />
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
            </telerik:RadPane>
        </telerik:RadSplitter>
    </telerik:RadAjaxPanel>
</asp:Content>
