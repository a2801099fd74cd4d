<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.RTS.GeneralSettings" %>
<%@ Register TagPrefix="uc" TagName="Tabs" Src="~/RTS/GeneralSettingsTabDataInfo.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePaneToolBar" runat="server">
        <ContentTemplate>
            <telerik:RadSplitter ID="RadSplitter1" runat="server">
                <telerik:RadPane ID="MiddlePane1" runat="server"><telerik:RadTreeView ID="NavTree" runat="server" /></telerik:RadPane>
                <telerik:RadSplitBar ID="RadSplitBar2" runat="server" />
                <telerik:RadPane ID="RadPane1" runat="server"><uc:Tabs ID="Tabs" runat="server" /></telerik:RadPane>
            </telerik:RadSplitter>
            <asp:Label ID="lblHintTxt" runat="server" /> <asp:Label ID="lblHint1" runat="server" /> <asp:Label ID="lblHint2" runat="server" />
            <asp:Label ID="lblNotes" runat="server" />
            <asp:HiddenField ID="hidSelectedTab" runat="server" />
            <asp:HiddenField ID="hidIsChangeWasMade" runat="server" />
            <asp:HiddenField ID="hidIsContainsErrors" runat="server" />
            <asp:Button ID="btnRefresh" runat="server" Text="Refresh" style="display:none" />
            <asp:Button ID="btnApply" runat="server" Text="Apply" style="display:none" />
            <asp:Button ID="btnUseDefaults" runat="server" Text="Use Defaults" style="display:none" />
            <site:AuthorizationButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
            <site:AuthorizationButton ID="btnDefaults" runat="server" Text="Defaults" OnClick="btnDefaults_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
