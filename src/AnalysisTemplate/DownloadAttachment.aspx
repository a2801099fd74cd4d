<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.AnalysisTemplate.DownloadAttachment" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblNote" runat="server" Text="Download the analysis template file." />
    <div id="divActionsPane" runat="server">
        <asp:Button ID="SubmitButton" runat="server" Text="Download" OnClick="SubmitButton_Click" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
    </div>
</asp:Content>
