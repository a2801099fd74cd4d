<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.License.PCLicenses" %>
<%@ Register TagPrefix="uc" TagName="LicPCSummary" Src="~/License/LicPCSummary.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelLicenseSummaryControl" runat="server">
        <ContentTemplate>
            <uc:LicPCSummary ID="LicenseSummaryControl" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Label ID="lblAllLicense" runat="server" Text="Licenses" />
    <telerik:RadContextMenu ID="pasteMenu" runat="server" />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <telerik:RadWindow ID="WindowLicenses" runat="server" />
    <input type="text" id="licenseKey" />
    <script type="text/javascript">var licensesToolbarId = '<%= licensesToolbar.UniqueID %>';</script>
    <asp:UpdatePanel ID="UpdatePanelLicensesList" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="licensesToolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton CommandName="InsertLicense" Text="Add license" PostBack="false" onclick="insertLicense();return false;" />
                    <telerik:RadToolBarButton CommandName="AddLicenseFromFile" Text="Add from file" PostBack="false" onclick="window.open('AddLicenseFromFile.aspx');return false;" />
                    <telerik:RadToolBarButton CommandName="RemoveOutdatedLicenses" Text="Hide outdated licenses" />
                    <telerik:RadToolBarButton CommandName="ShowAllLicenses" Text="Show all licenses" />
                </Items>
            </telerik:RadToolBar>
            <telerik:RadGrid ID="LicensesList" runat="server" AutoGenerateColumns="false" AllowPaging="true">
                <MasterTableView>
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="Status" HeaderText="Status">
                            <ItemTemplate><%# SetStatusIcon(Container.DataItem) %></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                        <telerik:GridBoundColumn UniqueName="Type" DataField="Type" HeaderText="Type" />
                        <telerik:GridBoundColumn UniqueName="StartDate" DataField="StartDate" HeaderText="Start" DataFormatString="{0:d}" />
                        <telerik:GridBoundColumn UniqueName="ExpirationDate" DataField="ExpirationDate" HeaderText="Expiration" DataFormatString="{0:d}" />
                        <telerik:GridBoundColumn UniqueName="Capacity" DataField="Capacity" HeaderText="Capacity" />
                        <telerik:GridBoundColumn UniqueName="Vusers" DataField="Vusers" HeaderText="Vusers" />
                        <telerik:GridBoundColumn UniqueName="ConcurrentRuns" DataField="ConcurrentRuns" HeaderText="Concurrent runs" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:Button ID="InvisibleRefreshButton" runat="server" Text="Refresh" OnClick="OnInvisibleRefreshButtonClick" style="display:none" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
