<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.DataSetOverview" %>
<%@ Register TagPrefix="uc" TagName="ReportsTab" Src="~/PAL/ReportsTabView.ascx" %>
<%@ Register TagPrefix="uc" TagName="LoadScenario" Src="~/PAL/LoadScenario.ascx" %>
<%@ Register TagPrefix="uc" TagName="DataSetGeneralDetails" Src="~/PAL/DataSetGeneralDetails.ascx" %>
<%@ Register TagPrefix="uc" TagName="ApplicationLocation" Src="~/PAL/ApplicationLocation.ascx" %>
<%@ Register TagPrefix="uc" TagName="DataSetTransactions" Src="~/PAL/DataSetTransactions.ascx" %>
<%@ Register TagPrefix="uc" TagName="DataSetActions" Src="~/PAL/DataSetActions.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadTabStrip ID="TabManager" runat="server" MultiPageID="PALDatasetPages">
        <Tabs>
            <telerik:RadTab Text="Scenario" Value="Scenario" Selected="true" />
            <telerik:RadTab Text="Reports" Value="Reports" />
            <telerik:RadTab Text="Details" Value="Details" />
        </Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="PALDatasetPages" runat="server">
        <telerik:RadPageView ID="ScenarioView" runat="server">
            <uc:LoadScenario ID="LoadScenario" runat="server" />
        </telerik:RadPageView>
        <telerik:RadPageView ID="ReportsView" runat="server">
            <uc:ReportsTab ID="ReportsTab" runat="server" />
        </telerik:RadPageView>
        <telerik:RadPageView ID="DetailsView" runat="server">
            <uc:DataSetGeneralDetails ID="DataSetGeneralDetails" runat="server" />
            <telerik:RadPanelBar ID="RadPanelBar1" runat="server">
                <Items>
                    <telerik:RadPanelItem Text="Locations" Value="Locations">
                        <ContentTemplate>
                            <uc:ApplicationLocation ID="ApplicationLocation" runat="server" />
                        </ContentTemplate>
                    </telerik:RadPanelItem>
                    <telerik:RadPanelItem Text="Transactions" Value="Transactions">
                        <ContentTemplate>
                            <uc:DataSetTransactions ID="DataSetTransactions" runat="server" />
                        </ContentTemplate>
                    </telerik:RadPanelItem>
                    <telerik:RadPanelItem Text="Actions" Value="Actions">
                        <ContentTemplate>
                            <uc:DataSetActions ID="DataSetActions" runat="server" />
                        </ContentTemplate>
                    </telerik:RadPanelItem>
                </Items>
            </telerik:RadPanelBar>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
</asp:Content>
