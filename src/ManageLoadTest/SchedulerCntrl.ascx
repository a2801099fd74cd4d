<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.SchedulerCntrl" %>
<%@ Register TagPrefix="uc" TagName="SchedulerGrid" Src="~/ManageLoadTest/_SchedulerGrid.ascx" %>
<%@ Register TagPrefix="uc" TagName="GOSGrid" Src="~/ManageLoadTest/_GOSGrid.ascx" %>
<%@ Register TagPrefix="uc" TagName="SchedulerGraph" Src="~/ManageLoadTest/_SchedulerGraph.ascx" %>
<asp:UpdatePanel ID="UpdatePanelSchedulerGrid" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:Panel ID="SchedulerGridPanel" runat="server">
            <uc:SchedulerGrid ID="SchedulerGrid" runat="server" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="UpdatePanelGOSGrid" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:Panel ID="GoalSchedulerPanel" runat="server">
            <uc:GOSGrid ID="GOSGrid" runat="server" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
<uc:SchedulerGraph ID="SchedulerGraph" runat="server" />
<asp:HiddenField ID="hidShowSchedulerDelayDiv" runat="server" />
