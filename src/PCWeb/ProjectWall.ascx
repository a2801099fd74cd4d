<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectWall" %>
<%@ Register TagPrefix="uc" TagName="Discussions" Src="~/PCWeb/ProjectWallDiscussions.ascx" %>
<%@ Register TagPrefix="uc" TagName="Documents" Src="~/PCWeb/ProjectWallDocuments.ascx" %>
<%@ Register TagPrefix="uc" TagName="AddWallComment" Src="~/PCWeb/AddWallComment.ascx" %>
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
    <ContentTemplate>
        <asp:Timer ID="tmrWallAutoRefresh" runat="server" Interval="60000" OnTick="tmrWallAutoRefresh_Tick" />
        <telerik:RadTabStrip ID="ProjectWallTabStrip" runat="server" MultiPageID="ProjectWallMultiPage">
            <Tabs>
                <telerik:RadTab Text="Discussions" Value="Discussions" PageViewID="PageViewProduction" Selected="true" />
                <telerik:RadTab Text="Documents" Value="Documents" PageViewID="PageViewRunResults" />
            </Tabs>
        </telerik:RadTabStrip>
        <telerik:RadMultiPage ID="ProjectWallMultiPage" runat="server">
            <telerik:RadPageView ID="PageViewProduction" runat="server">
                <uc:Discussions ID="Discussions" runat="server" />
                <uc:AddWallComment ID="WallComment" runat="server" />
            </telerik:RadPageView>
            <telerik:RadPageView ID="PageViewRunResults" runat="server">
                <uc:Documents ID="WallDocuments" runat="server" />
            </telerik:RadPageView>
        </telerik:RadMultiPage>
    </ContentTemplate>
</asp:UpdatePanel>
