<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.VuserActivityLog" Title="Vuser Log" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <asp:UpdatePanel ID="ToolBarPanel" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="VuserActivityLogToolBar" runat="server" OnButtonClick="VuserActivityLog_ButtonClick">
                <Items>
                    <telerik:RadToolBarButton runat="server" PostBack="false">
                        <ItemTemplate>Group: <asp:Label ID="lblGroupName" runat="server" /> Vuser: <asp:Label ID="lblVuserID" runat="server" /></ItemTemplate>
                    </telerik:RadToolBarButton>
                    <telerik:RadToolBarButton runat="server" CommandName="Refresh" Text="Refresh" />
                    <telerik:RadToolBarButton runat="server" CommandName="Download" Text="Download" />
                </Items>
            </telerik:RadToolBar>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelVusersGrid" runat="server">
        <ContentTemplate>
            <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" OnItemCommand="listRadGrid_ItemCommand">
                <MasterTableView>
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="IsSnapshot" DataField="IsSnapshot" HeaderText="Snapshot">
                            <ItemTemplate><%# SetVusersSnapshotIcon(Eval("IsSnapshot") is System.DBNull ? false : Eval("IsSnapshot"), Eval("Iteration"), Eval("Step")) %></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn UniqueName="VuserOutput" DataField="VuserOutput" HeaderText="Message" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="_btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
</asp:Content>
