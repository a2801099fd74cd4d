<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.GeneralContent" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:ObjectDataSource ID="slaInfoOS" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <telerik:RadAjaxManagerProxy ID="AjaxManagerProxy" runat="server" />
    <telerik:RadAjaxLoadingPanel ID="LoadingPanel1" runat="server" />
    <telerik:RadWindowManager ID="GroupsSchedularWindowManager" runat="server" />
    <asp:Label ID="lblTitleLoadTestDetails" runat="server" Text="Test details" />
    <telerik:RadGrid ID="DLTGeneralDetailsGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="OnDLTGeneralDetailsGrid_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Item" />
                <telerik:GridBoundColumn UniqueName="Settings" DataField="Settings" HeaderText="Set" />
                <telerik:GridBoundColumn UniqueName="Details" DataField="Details" HeaderText="Details" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Label ID="lblDescription" runat="server" Text="Description" />
    <telerik:RadSplitter ID="DescriptionSplitter" runat="server">
        <telerik:RadEditor ID="ediDescription" runat="server" />
    </telerik:RadSplitter>
    <asp:Button ID="btnSaveDescription" runat="server" Text="Save description" OnClick="btnSaveDescription_OnClick" />
    <telerik:RadTabStrip ID="RadTabStrip" runat="server" MultiPageID="TestDetails">
        <Tabs>
            <telerik:RadTab Text="Groups" Selected="true" />
            <telerik:RadTab Text="Monitors" />
        </Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="TestDetails" runat="server">
        <telerik:RadPageView ID="Groups" runat="server">
            <telerik:RadGrid ID="DLTGroupsGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="OnDLTGroupsGrid_NeedDataSource">
                <MasterTableView DataKeyNames="Id">
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="GroupName" DataField="GroupName" HeaderText="Group" />
                        <telerik:GridBoundColumn UniqueName="ScriptName" DataField="ScriptName" HeaderText="Script" />
                        <telerik:GridBoundColumn UniqueName="VusersNum" DataField="VusersNum" HeaderText="Vusers" />
                        <telerik:GridBoundColumn UniqueName="VusersPercent" DataField="VusersPercent" HeaderText="Vusers %" />
                        <telerik:GridBoundColumn UniqueName="LoadGenerators" DataField="LoadGenerators" HeaderText="Load generators" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </telerik:RadPageView>
        <telerik:RadPageView ID="Monitors" runat="server">
            <telerik:RadGrid ID="RelatedMonitorsGrid" runat="server" AutoGenerateColumns="false" OnItemDataBound="RelatedMonitorsGrid_OnItemDataBound">
                <MasterTableView DataKeyNames="ID">
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="Id" HeaderText="ID"><ItemTemplate><asp:HyperLink ID="lnkId" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                        <telerik:GridBoundColumn UniqueName="Type" DataField="Type" HeaderText="Type" />
                        <telerik:GridBoundColumn UniqueName="LastModified" DataField="LastModified" HeaderText="Last modified" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <asp:Label ID="lblSLA" runat="server" Text="Service level agreement" />
    <telerik:RadToolBar ID="slaToolbar" runat="server" OnButtonClick="OnSLAButtonClick">
        <Items>
            <telerik:RadToolBarButton ID="toolSLACreate" runat="server" Text="New SLA" CommandName="CREATE" PostBack="false" />
            <telerik:RadToolBarButton ID="toolSLAModify" runat="server" Text="Edit SLA" CommandName="MODIFY" PostBack="false" />
            <telerik:RadToolBarButton ID="toolSLADelete" runat="server" Text="Delete SLA" CommandName="DELETE" />
            <telerik:RadToolBarButton ID="toolSLADetails" runat="server" Text="SLA details" CommandName="DETAILS" PostBack="false" />
            <telerik:RadToolBarButton ID="toolSLATrackingPeriod" runat="server" Text="Tracking period" CommandName="TRACKING" PostBack="false" />
        </Items>
    </telerik:RadToolBar>
    <telerik:RadGrid ID="SLARadGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="SLARadGrid_NeedDataSource">
        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Measurement" />
                <telerik:GridBoundColumn UniqueName="SLAType" DataField="SLAType" HeaderText="Type" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" style="display:none" />
</asp:Content>
