<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.AnalysisTemplate.UploadAttachment" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
    <telerik:RadProgressManager ID="Radprogressmanager1" runat="server" />
    <asp:Panel ID="disabledPanel" runat="server">
        <asp:Label ID="lblUploading" runat="server" Text="Uploading..." />
        <telerik:RadProgressArea ID="ProgressArea1" runat="server" />
    </asp:Panel>
    <asp:Label ID="lblSelectScripts" runat="server" Text="Select the analysis template file (.zip):" />
    <telerik:RadUpload ID="RadUpload1" runat="server" AllowedFileExtensions=".zip" />
    <asp:Label ID="lblZipNote" runat="server" Text="The zip must hold a template (.tem) file." />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="lblMessagesTitle" runat="server" Text="Messages" />
    <asp:Label ID="lblNote" runat="server" />
    <div id="divActionsPane" runat="server">
        <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
        <asp:Button ID="SubmitButton" runat="server" Text="Upload" OnClick="SubmitButton_Click" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
    </div>
</asp:Content>
