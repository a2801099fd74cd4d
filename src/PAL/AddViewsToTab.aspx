<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.AddViewsToTab" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanellist" runat="server">
        <ContentTemplate>
            <asp:Table ID="listWebParts" runat="server" Width="100%" />
            <asp:PlaceHolder ID="PlaceHolderExtenders" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <div class="DialogButtons">
        <site:HelpButton ID="btnHelp" runat="server" />
        <asp:Button ID="btnAddToTab" runat="server" Text="Add to tab" OnClientClick="GetRadWindow().Close({ 'refresh': true }); return false;" />
        <asp:Button ID="BtnClose" runat="server" Text="Close" OnClick="BtnClose_OnClick" />
    </div>
</asp:Content>
