<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.AnalysisTemplateSelectionDialog" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadWindowManager ID="AnalysisTemplateSelectionDialogManager" runat="server" />
    <asp:UpdatePanel ID="updatePanel1" runat="server">
        <ContentTemplate>
            <div id="divDialogHeader" runat="server"><asp:Label ID="dialogTitle" runat="server" Text="Analysis template" /></div>
            <asp:RadioButton ID="rdoUseDefault" runat="server" GroupName="template" Text="Use the default analysis template" AutoPostBack="true" OnCheckedChanged="rdoAnalysisTemplateOption_CheckedChanged" />
            <asp:RadioButton ID="rdoSelectResource" runat="server" GroupName="template" Text="Use this analysis template:" AutoPostBack="true" OnCheckedChanged="rdoAnalysisTemplateOption_CheckedChanged" />
            <asp:PlaceHolder ID="placeHolderSelectAnalysisTemplate" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
