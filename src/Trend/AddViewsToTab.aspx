<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.AddViewsToTab" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:HiddenField ID="hidmsg" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="usermsg" runat="server" TargetControlID="hidmsg" PopupControlID="Panelmsg" />
    <asp:Panel ID="Panelmsg" runat="server" Style="display:none">
        <asp:Label ID="lblheader" runat="server" Text="Add views" />
        <asp:UpdatePanel ID="lblmsgUpdatePanel" runat="server" UpdateMode="Conditional">
            <ContentTemplate><asp:Label ID="lblalertmsg" runat="server" /></ContentTemplate>
        </asp:UpdatePanel>
        <asp:Button ID="btClose" runat="server" Text="OK" />
    </asp:Panel>
    <asp:UpdatePanel ID="UpdatePanellist" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Table ID="listWebParts" runat="server" />
            <asp:PlaceHolder ID="PlaceHolderExtenders" runat="server" />
            <asp:Button ID="btnAddToTab" runat="server" Text="Add" OnClientClick="GetRadWindow().BrowserWindow.RefreshPage();GetRadWindow().Close();return false;" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="BtnClose" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
</asp:Content>
