<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.RunManagerCntrl" %>
<%@ Register TagPrefix="uc" TagName="MainToolBarCntrl" Src="~/Online/Dashboard/MainToolBarCntrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="VusersContextMenuCntrl" Src="~/Online/Dashboard/VusersContextMenuCntrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="RunStatusCntrl" Src="~/Online/Dashboard/RunStatusCntrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="GraphsCntrl" Src="~/Online/Dashboard/GraphsCntrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="RunTransactionsCntrl" Src="~/Online/Dashboard/RunTransactionsCntrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="RunOutputMessagesCntrl" Src="~/Online/Dashboard/RunOutputMessagesCntrl.ascx" %>
<asp:UpdatePanel ID="MainToolBarUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate><uc:MainToolBarCntrl ID="MainToolBarCntrl" runat="server" OnTabButtonClick="MainToolBarCntrl_TabButtonClick" /></ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="VusersContextMenuUpdatePanel" runat="server">
    <ContentTemplate><uc:VusersContextMenuCntrl ID="VusersContextMenu" runat="server" OnVusersStateChange="VusersContextMenu_VusersStateChange" /></ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="MultiViewUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <telerik:RadMultiPage ID="RunManagerMultiPage" runat="server">
            <telerik:RadPageView ID="GraphsRadPageView" runat="server">
                <uc:GraphsCntrl ID="Graphs" runat="server" />
            </telerik:RadPageView>
            <telerik:RadPageView ID="StatusRadPageView" runat="server">
                <uc:RunStatusCntrl ID="RunStatus" runat="server" />
            </telerik:RadPageView>
            <telerik:RadPageView ID="TransactionsRadPageView" runat="server">
                <uc:RunTransactionsCntrl ID="Transactions" runat="server" />
            </telerik:RadPageView>
            <telerik:RadPageView ID="MessagesRadPageView" runat="server">
                <uc:RunOutputMessagesCntrl ID="OutputMessages" runat="server" />
            </telerik:RadPageView>
        </telerik:RadMultiPage>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:Button ID="btnFilter" runat="server" Text="Filter" OnClick="btnFilter_Click" style="display: none" />
