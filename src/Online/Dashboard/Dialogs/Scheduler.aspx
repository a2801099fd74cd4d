<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.Scheduler" %>
<%@ Register TagPrefix="sched" Namespace="SchedulerUI" Assembly="IXVEVO.PC.BL" %>
<%@ Register TagPrefix="online" TagName="SchedulerGrid" Src="~/Online/Dashboard/Dialogs/SchedulerGrid.ascx" %>
<%@ Register TagPrefix="online" TagName="SchedulerGraph" Src="~/Online/Dashboard/Dialogs/SchedulerGraph.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="GosLabel" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelSchedulerRunTimeSchedulerActions" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadToolBar ID="ToolBarScheduler" runat="server" OnButtonClick="SchedulerToolbar_ButtonClick">
                <Items>
                    <telerik:RadToolBarButton runat="server" itemId="toolStatus" PostBack="false">
                        <ItemTemplate>Scheduler: <asp:Label ID="lblStatus" runat="server" /></ItemTemplate>
                    </telerik:RadToolBarButton>
                    <telerik:RadToolBarButton runat="server" IsSeparator="true" />
                    <telerik:RadToolBarButton runat="server" CommandName="StartScheduler" Text="Start scheduler" />
                    <telerik:RadToolBarButton runat="server" CommandName="StopScheduler" Text="Stop scheduler" />
                    <telerik:RadToolBarButton runat="server" CommandName="PauseScheduler" Text="Pause scheduler" />
                    <telerik:RadToolBarButton runat="server" CommandName="ResumeScheduler" Text="Resume scheduler" />
                </Items>
            </telerik:RadToolBar>
            <asp:Button ID="btnHidInitPage" runat="server" style="display:none" OnClick="btnHidInitPage_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Panel ID="DragLegendPanel" runat="server">
        <asp:Panel ID="LegendHeaderPanelFrame" runat="server">
            <asp:Panel ID="LegendHeaderPanel" runat="server">
                <asp:Label ID="lblLegend" runat="server" Text="Legend" />
                <asp:Image ID="imgCollapseLegend" runat="server" AlternateText="" />
                <asp:ImageButton ID="imgBtnCloseLegend" runat="server" AlternateText="Close" />
            </asp:Panel>
        </asp:Panel>
        <ajaxToolkit:CollapsiblePanelExtender ID="cpe" runat="server" TargetControlID="GraphLegendInfo" />
        <asp:Panel ID="GraphLegendInfo" runat="server">
            <asp:UpdatePanel ID="UpdatePanelSchedulerGraphLegend" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <asp:CheckBox ID="GraphLegendCheckAll" runat="server" Checked="true" AutoPostBack="true" OnCheckedChanged="GraphLegendCheckAll_CheckedChanged" />
                    <asp:Label ID="GraphLegendSeriesColorTitle" runat="server" Text="Color" />
                    <asp:Label ID="GraphLegendSeriesNameTitle" runat="server" Text="Name" />
                    <asp:Table ID="GraphLegendTable" runat="server" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </asp:Panel>
    </asp:Panel>
    <ajaxToolkit:DragPanelExtender ID="DragPanelExtender1" runat="server" TargetControlID="DragLegendPanel" DragHandleID="LegendHeaderPanel" />
    <table id="schedulerArea" runat="server">
        <tr>
            <td id="PanelSchedulerInfoAndGrid" runat="server">
                <asp:UpdatePanel ID="UpdatePanelSchedulerInfo" runat="server" UpdateMode="Conditional">
                    <ContentTemplate>
                        <sched:SchedulerInfo ID="SchedulerInfo" runat="server" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanelSchedulerGrid" runat="server" UpdateMode="Conditional">
                    <ContentTemplate>
                        <online:SchedulerGrid ID="SchedulerGrid" runat="server" />
                        <asp:TextBox ID="txtData" runat="server" style="display:none" />
                        <asp:TextBox ID="txtGroups" runat="server" style="display:none" />
                    </ContentTemplate>
                </asp:UpdatePanel>
            </td>
            <td>
                <asp:UpdatePanel ID="UpdatePanelSchedulerGraph" runat="server" UpdateMode="Conditional">
                    <ContentTemplate>
                        <online:SchedulerGraph ID="SchedulerGraph" runat="server" />
                    </ContentTemplate>
                </asp:UpdatePanel>
            </td>
        </tr>
    </table>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="_btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
</asp:Content>
