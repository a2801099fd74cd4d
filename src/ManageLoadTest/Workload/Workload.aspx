<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.Workload" %>
<%@ Register TagPrefix="uc" TagName="WorkloadToolbarTop" Src="~/ManageLoadTest/Workload/WorkloadToolbarTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="WorkloadToolBar" Src="~/ManageLoadTest/Workload/WorkloadToolBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="GroupsGridCntrl" Src="~/ManageLoadTest/Workload/GroupsGridCntrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="WorkloadType" Src="~/ManageLoadTest/WorkloadType.ascx" %>
<%@ Register TagPrefix="uc" TagName="SchedulerCntrl" Src="~/ManageLoadTest/SchedulerCntrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="SchedulerOptionsCntrl" Src="~/ManageLoadTest/SchedulerOptionsCntrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="EntityTreeControl" Src="~/ManageLoadTest/Controls/EntityTreeControl.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <asp:UpdatePanel ID="updatePanelWorkLoadTypeLink" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <table id="tblUpdatePanelWorkLoadAndController" runat="server">
                <tr>
                    <td id="workloadLabelSection" runat="server">
                        <asp:Label ID="Label1" runat="server" Text="Workload type:" />
                        <asp:Label ID="lblWorkloadTypeText" runat="server" />
                        <asp:Button ID="btnWorkloadType" runat="server" Text="Change workload type" OnClientClick="return false;" />
                    </td>
                    <td>
                        <asp:Label ID="Label3" runat="server" Text="Controller:" />
                        <asp:Label ID="lblControllerText" runat="server" />
                        <asp:Button ID="btnController" runat="server" Text="Select controller" OnClientClick="return false;" />
                    </td>
                    <td>
                        <asp:Label ID="Label2" runat="server" Text="Automatic trending:" />
                        <asp:Label ID="lblTrendingStatus" runat="server" />
                        <asp:Button ID="btnTrending" runat="server" Text="Trending" OnClientClick="return false;" />
                    </td>
                </tr>
            </table>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:WorkloadToolbarTop ID="WorkloadToolBar1" runat="server" />
    <telerik:RadWindow ID="WorkloadTypeDialog" runat="server" Title="Workload types">
        <ContentTemplate>
            <asp:UpdatePanel ID="updatePanelWorkLoad" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <uc:WorkloadType ID="WorkloadCntrl" runat="server" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>
    <asp:HiddenField ID="hidToShowWorkloadChangeConfirm" runat="server" />
    <telerik:RadWindow ID="VersioningTestCheckedIn" runat="server" Title="The test is checked in">
        <ContentTemplate>
            <asp:UpdatePanel ID="updatePanelVersioning" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <asp:Image ID="hlpImg" runat="server" />
                    <asp:Label ID="LabelMessage" runat="server" Text="The test is checked in: check it out to change it." />
                    <asp:CheckBox ID="CheckBoxDontShow1" runat="server" Text="Don't show again" />
                    <asp:Button ID="ButtonOK" runat="server" Text="OK" OnClick="ButtonOK_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>
    <telerik:RadWindow ID="JmeterVuserMessage" runat="server" Title="JMeter groups">
        <ContentTemplate>
            <asp:UpdatePanel ID="updatePanel1" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <asp:Image ID="Image1" runat="server" />
                    <asp:CheckBox ID="CheckBoxDontShow2" runat="server" Text="Don't show again" />
                    <asp:Button ID="ButtonOK2" runat="server" Text="OK" OnClick="ButtonOK_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>
    <telerik:RadWindow ID="EntityLockedMessage" runat="server" Title="The test is locked">
        <ContentTemplate>
            <asp:UpdatePanel ID="updatePanel2" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <asp:Label ID="EntityLockedMessageText" runat="server" />
                    <asp:Label ID="EntityLockedUnlockerMessageText" runat="server" />
                    <asp:Button ID="Button1" runat="server" Text="OK" OnClientClick="return false;" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>
    <telerik:RadSplitter ID="MainSplitter" runat="server">
        <telerik:RadPane ID="WorkLoadPane" runat="server">
            <asp:Label ID="groupHeader" runat="server" Text="Groups" />
            <asp:UpdatePanel ID="ToolbarUpdatePanel" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <uc:WorkloadToolBar ID="WorkloadToolBar" runat="server" />
                    <asp:Label ID="lblTotalGroupsLabel" runat="server" Text="Groups:" />
                    <asp:Label ID="lblTotalGroups" runat="server" />
                    <asp:Label ID="lblTotalVusersLabel" runat="server" Text="Total Vusers:" />
                    <asp:Label ID="lblTotalVusers" runat="server" />
                    <asp:TextBox ID="txtTotalVusers" runat="server" AutoPostBack="true" OnTextChanged="txtTotalVusers_TextChanged" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <telerik:RadSplitter ID="RadSplitter1" runat="server">
                <telerik:RadPane ID="GroupsRadPane" runat="server">
                    <uc:GroupsGridCntrl ID="Groups" runat="server" />
                </telerik:RadPane>
                <telerik:RadSplitBar ID="RadSplitbar1" runat="server" />
                <telerik:RadPane ID="Radpane2" runat="server">
                    <asp:UpdatePanel ID="UpdateSchedulerHeader" runat="server" UpdateMode="Conditional">
                        <ContentTemplate>
                            <asp:Label ID="lblSchedulerName" runat="server" />
                            <telerik:RadComboBox ID="cmbGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbGroups_SelectedIndexChanged" />
                            <telerik:RadComboBox ID="cmdGoalDefenitions" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmdGoalDefenitions_OnSelectedIndexChanged">
                                <Items>
                                    <telerik:RadComboBoxItem runat="server" Value="Vusers" Text="Number of Vusers" />
                                    <telerik:RadComboBoxItem runat="server" Value="HitsPerSec" Text="Hits per second" />
                                    <telerik:RadComboBoxItem runat="server" Value="TransactionsPerSec" Text="Transactions per second" />
                                    <telerik:RadComboBoxItem runat="server" Value="Responsiveness" Text="Responsiveness" />
                                </Items>
                            </telerik:RadComboBox>
                        </ContentTemplate>
                    </asp:UpdatePanel>
                    <asp:Panel ID="SchedulerCollapsiblePanel" runat="server">
                        <asp:Panel ID="disabledSchedulerPanel" runat="server">
                            <asp:Label ID="lblSchedulerDisabled" runat="server" Text="The scheduler is disabled." />
                        </asp:Panel>
                        <uc:SchedulerCntrl ID="Scheduler" runat="server" />
                    </asp:Panel>
                </telerik:RadPane>
            </telerik:RadSplitter>
        </telerik:RadPane>
        <telerik:RadPane ID="TreePane" runat="server">
            <telerik:RadSlidingZone ID="TreeSlidingZone" runat="server">
                <telerik:RadSlidingPane ID="TreeSlidingPane" runat="server" Title="Scripts">
                    <telerik:RadTabStrip ID="TabManager" runat="server" MultiPageID="RadMultiPage1">
                        <Tabs>
                            <telerik:RadTab runat="server" Text="Scripts" Value="Scripts" Selected="true" />
                            <telerik:RadTab runat="server" Text="Noise" Value="Noise" />
                        </Tabs>
                    </telerik:RadTabStrip>
                    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
                        <telerik:RadPageView ID="ScriptsPageView" runat="server">
                            <uc:EntityTreeControl ID="_uiScriptsTreeSelectionControl" runat="server" RootId="2" MultipleSelect="true" EntityTreeTitle="Scripts"
                                EntityTreeBL="IXVEVO.PC.BL.Tree.IScriptTreeBL, IXVEVO.PC.BL" />
                        </telerik:RadPageView>
                        <telerik:RadPageView ID="NoisePageView" runat="server">
                            <asp:UpdatePanel ID="UpdatePanelTreeToolbar" runat="server" UpdateMode="Conditional">
                                <ContentTemplate>
                                    <asp:Label ID="lblErrMsg" runat="server" />
                                    <telerik:RadToolBar ID="treeSelectionToolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                                        <Items>
                                            <telerik:RadToolBarButton ID="toolApplySelection" runat="server" Text="Add as group" CommandName="ApplyNoiseSelection" />
                                            <telerik:RadToolBarButton ID="toolNew" runat="server" Text="New" CommandName="New" />
                                            <telerik:RadToolBarButton ID="toolEdit" runat="server" Text="Edit" CommandName="Edit" />
                                            <telerik:RadToolBarButton ID="toolDelete" runat="server" Text="Delete" CommandName="Delete" />
                                            <telerik:RadToolBarButton ID="toolRefresh" runat="server" Text="Refresh" CommandName="Refresh" />
                                        </Items>
                                    </telerik:RadToolBar>
                                    <telerik:RadGrid ID="NoiseGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="NoiseGrid_NeedDataSource"
                                        OnInsertCommand="NoiseGrid_InsertCommand" OnUpdateCommand="NoiseGrid_UpdateCommand" OnItemDataBound="NoiseGrid_ItemDataBound">
                                        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                                        <MasterTableView DataKeyNames="Name">
                                            <Columns>
                                                <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Noise URL" />
                                            </Columns>
                                        </MasterTableView>
                                    </telerik:RadGrid>
                                </ContentTemplate>
                            </asp:UpdatePanel>
                        </telerik:RadPageView>
                    </telerik:RadMultiPage>
                </telerik:RadSlidingPane>
            </telerik:RadSlidingZone>
        </telerik:RadPane>
    </telerik:RadSplitter>
    <asp:Button ID="btnWorkloadScreenResized" runat="server" style="display:none" OnClick="btnWorkloadScreenResized_Click" />
    <asp:Button ID="doRefresh" runat="server" style="display:none" OnClick="doRefresh_Click" />
    <asp:Button ID="btnRefreshController" runat="server" style="display:none" OnClick="btnRefreshController_Click" />
    <asp:Button ID="btnRefreshTrendStatus" runat="server" style="display:none" OnClick="btnRefreshTrendStatus_Click" />
    <asp:Button ID="btnOptionsMPE" runat="server" Text="Options" OnClientClick="return false;" />
    <ajaxToolkit:ModalPopupExtender ID="MPEOptions" runat="server" TargetControlID="btnOptionsMPE" PopupControlID="PanelOptions" />
    <asp:Panel ID="PanelOptions" runat="server">
        <asp:UpdatePanel ID="updatePanelOptions" runat="server" UpdateMode="Conditional">
            <ContentTemplate>
                <uc:SchedulerOptionsCntrl ID="SchedulerOptionsPopup" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
    <asp:Button ID="btnDuplicateSchedulerSettingRefresh" runat="server" style="display:none" OnClick="btnDuplicateSchedulerSettingRefresh_OnClick" />
    <telerik:RadWindowManager ID="GroupsSchedularWindowManager" runat="server" />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <telerik:RadWindow ID="ErrorWnd" runat="server" Title="Error" />
    <telerik:RadWindow ID="ServicesSimulationWnd" runat="server" Title="Services simulation" />
    <asp:HiddenField ID="hidIsNetworkVirtInstalled" runat="server" />
    <asp:HiddenField ID="workloadTypeHiddenValue" runat="server" />
    <asp:Button ID="DummyButton" runat="server" style="display:none" />
</asp:Content>
