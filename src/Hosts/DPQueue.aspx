<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Hosts.DPQueue" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <asp:UpdatePanel ID="UpdatePaneToolBar" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton CommandName="Refresh" Text="Refresh" />
                    <telerik:RadToolBarButton CommandName="Remove" Text="Remove" />
                    <telerik:RadToolBarButton IsSeparator="true" />
                    <telerik:RadToolBarButton>
                        <ItemTemplate><asp:Label ID="lblError" runat="server" /></ItemTemplate>
                    </telerik:RadToolBarButton>
                </Items>
            </telerik:RadToolBar>
        </ContentTemplate>
    </asp:UpdatePanel>
    <telerik:RadGrid ID="gridView" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true">
        <MasterTableView DataKeyNames="ID">
            <Columns>
                <telerik:GridClientSelectColumn />
                <telerik:GridBoundColumn UniqueName="ID" DataField="ID" HeaderText="ID" />
                <telerik:GridBoundColumn UniqueName="INSERT_TIME" DataField="INSERT_TIME" HeaderText="Queued" />
                <telerik:GridBoundColumn UniqueName="DP_OPERATION_TYPE" DataField="DP_OPERATION_TYPE" HeaderText="Operation" />
                <telerik:GridBoundColumn UniqueName="QC_RUN_ID" DataField="QC_RUN_ID" HeaderText="Run" />
                <telerik:GridBoundColumn UniqueName="QC_PROJECT" DataField="QC_PROJECT" HeaderText="Project" />
                <telerik:GridBoundColumn UniqueName="QC_USERNAME" DataField="QC_USERNAME" HeaderText="User" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
</asp:Content>
