<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.VusersDetailsDialog" Title="Vusers" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <asp:HiddenField ID="HiddenField_IsLimitedProject" runat="server" />
    <asp:UpdatePanel ID="ToolBarPanel" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="RadToolBar1" runat="server" OnButtonClick="VusersToolbar_ButtonClick">
                <Items>
                    <telerik:RadToolBarButton runat="server" CommandName="UnselectAll" Text="Clear selection" PostBack="false" />
                    <telerik:RadToolBarButton runat="server" CommandName="SelectAll" Text="Select all" PostBack="false" />
                    <telerik:RadToolBarButton runat="server" CommandName="InvertSelection" Text="Invert selection" PostBack="false" />
                    <telerik:RadToolBarButton runat="server" IsSeparator="true" />
                    <telerik:RadToolBarButton runat="server" CommandName="Run" Text="Run" />
                    <telerik:RadToolBarButton runat="server" CommandName="Pause" Text="Pause" />
                    <telerik:RadToolBarButton runat="server" CommandName="Stop" Text="Gradual stop" />
                    <telerik:RadToolBarButton runat="server" CommandName="StopNow" Text="Stop now" />
                    <telerik:RadToolBarButton runat="server" CommandName="Reset" Text="Reset" />
                    <telerik:RadToolBarButton runat="server" IsSeparator="true" />
                    <telerik:RadToolBarButton runat="server" CommandName="ViewLog" Text="Show Vuser log" ToolTip="Show the Vuser log" PostBack="false" />
                    <telerik:RadToolBarButton runat="server" IsSeparator="true" />
                    <telerik:RadToolBarButton ID="refBut" runat="server" CommandName="RefreshNow" Text="Refresh" />
                    <telerik:RadToolBarDropDown ID="refreshRate" runat="server" Text="Refresh rate" />
                </Items>
            </telerik:RadToolBar>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelVusersGrid" runat="server">
        <ContentTemplate>
            <telerik:RadGrid ID="_radGridVusers" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="50" AllowCustomPaging="true" AllowFilteringByColumn="true" AllowMultiRowSelection="true">
                <MasterTableView DataKeyNames="GroupName,ID">
                    <Columns>
                        <telerik:GridClientSelectColumn UniqueName="Select" />
                        <telerik:GridTemplateColumn UniqueName="IsColored" AllowFiltering="false" HeaderText="">
                            <ItemTemplate><%# SetVuserColoredIcon(Eval("IsColored")) %></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn UniqueName="VuserID" DataField="ID" HeaderText="ID" AllowFiltering="false" />
                        <telerik:GridBoundColumn UniqueName="GroupName" DataField="GroupName" HeaderText="Group" />
                        <telerik:GridBoundColumn UniqueName="LGName" DataField="LGName" HeaderText="Load generator" />
                        <telerik:GridBoundColumn UniqueName="Status" DataField="Status" HeaderText="Status" />
                        <telerik:GridBoundColumn UniqueName="Elapsed" DataField="Elapsed" HeaderText="Elapsed" AllowFiltering="false" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:Button ID="RefreshUI" runat="server" Text="Refresh" OnClick="RefreshUI_Click" style="display: none" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:ObjectDataSource ID="GroupNameDataSource" runat="server" TypeName="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.VusersDetailsDialog" SelectMethod="GetGroupFilterValues" />
    <asp:ObjectDataSource ID="StatusDataSource" runat="server" TypeName="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.VusersDetailsDialog" SelectMethod="GetStatusFilterValues" />
    <asp:ObjectDataSource ID="LGDataSource" runat="server" TypeName="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.VusersDetailsDialog" SelectMethod="GetLGFilterValues" />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="_btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
    <asp:UpdatePanel ID="GeneralUpdatePanel" runat="server">
        <ContentTemplate><asp:Timer ID="tmrRefresh" runat="server" Interval="10000" Enabled="false" OnTick="tmrRefresh_Tick" /></ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
