<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.SchedulerGrid" %>
<telerik:RadToolBar ID="schedulerToolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
    <Items>
        <telerik:RadToolBarSplitButton ID="toolAddAction" runat="server" toolid="toolAddAction" Text="Add action">
            <Buttons>
                <telerik:RadToolBarButton ID="toolStartVusersAction" runat="server" toolid="toolStartVusersAction" Text="Start Vusers" CommandName="AddVusers" />
                <telerik:RadToolBarButton ID="toolDurationAction" runat="server" toolid="toolDurationAction" Text="Duration" CommandName="AddDuration" />
                <telerik:RadToolBarButton ID="toolStopVusersAction" runat="server" toolid="toolStopVusersAction" Text="Stop Vusers" CommandName="StopVusers" />
            </Buttons>
        </telerik:RadToolBarSplitButton>
        <telerik:RadToolBarButton ID="toolDeleteAction" runat="server" toolid="toolDeleteAction" Text="Delete action" CommandName="DeleteAction" />
        <telerik:RadToolBarButton ID="toolSplitAction" runat="server" toolid="toolSplitAction" Text="Split action" CommandName="SplitAction" />
        <telerik:RadToolBarButton ID="toolApplyAction" runat="server" toolid="toolApplyAction" Text="Apply" CommandName="ApplyAction" />
        <telerik:RadToolBarButton ID="toolTotalVusers" runat="server" toolid="toolTotalVusers" PostBack="false">
            <ItemTemplate>Total Vusers: <asp:Label ID="lblVusers" runat="server" /></ItemTemplate>
        </telerik:RadToolBarButton>
    </Items>
</telerik:RadToolBar>
<asp:UpdatePanel ID="listActionsUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <table>
            <tr>
                <td id="actionColumn" runat="server"><asp:Label ID="ActionsTableActionColumn" runat="server" Text="Action" /></td>
                <td><asp:Label ID="ActionsTablePropertiesColumn" runat="server" Text="Properties" /></td>
            </tr>
        </table>
        <div id="listActionsDiv" runat="server">
            <asp:Table ID="listActions" runat="server" />
        </div>
        <asp:TextBox ID="txtEditableRowId" runat="server" style="display:none" />
        <asp:TextBox ID="txtPreviousEditableRowId" runat="server" style="display:none" />
        <asp:TextBox ID="txtSelectedRowId" runat="server" Text="0" style="display:none" />
        <asp:HiddenField ID="hidSelectedRowType" runat="server" />
        <asp:TextBox ID="txtActionInfo" runat="server" style="display:none" />
        <asp:TextBox ID="txtIsAllowChangeSelectedRow" runat="server" style="display:none" />
        <asp:HiddenField ID="hidIsDefaultScheduler" runat="server" />
        <asp:HiddenField ID="hidCurrSelectedGroupName" runat="server" />
        <asp:HiddenField ID="hidSchedState" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
<asp:Label ID="txtMessagesLabel" runat="server" Text="Messages:" />
<asp:UpdatePanel ID="txtMessagesUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:Label ID="txtMessages" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
