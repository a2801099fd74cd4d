<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.Online.RunScreen" Title="Online" %>
<%@ Register TagPrefix="uc" TagName="RunEndingNotificationCntrl" Src="~/Online/Dashboard/RunEndingNotificationCntrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="RunManagerCntrl" Src="~/Online/RunManagerCntrl.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:HiddenField ID="hidRunId" runat="server" />
    <asp:HiddenField ID="hidLoadTestID" runat="server" />
    <asp:HiddenField ID="hidTopologyId" runat="server" />
    <asp:HiddenField ID="hidDomainName" runat="server" />
    <asp:HiddenField ID="hidProjectName" runat="server" />
    <asp:HiddenField ID="hidDocumentWidth" runat="server" />
    <asp:HiddenField ID="hidDocumentHeight" runat="server" />
    <asp:HiddenField ID="hidManagerHeight" runat="server" />
    <asp:HiddenField ID="hidManagerWidth" runat="server" />
    <asp:HiddenField ID="hidTimerInterval" runat="server" />
    <asp:HiddenField ID="diagServerStr" runat="server" />
    <asp:HiddenField ID="J2eeRunID" runat="server" />
    <asp:HiddenField ID="diagUrlPrefix" runat="server" />
    <asp:HiddenField ID="diagServerAndPort" runat="server" />
    <asp:HiddenField ID="diagServerUserName" runat="server" />
    <asp:HiddenField ID="J2EEEnabled" runat="server" />
    <div id="onlineApp"></div>
    <uc:RunManagerCntrl ID="RunManagerControl" runat="server" />
    <asp:UpdatePanel ID="GeneralUpdatePanel" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Timer ID="tmrAutoRefresh" runat="server" OnTick="tmrAutoRefresh_Tick" />
            <asp:HiddenField ID="hidRunStateNotification" runat="server" />
            <asp:Button ID="btnManagerResize" runat="server" Text="Resize" OnClick="btnManagerResize_Click" style="display:none" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:HiddenField ID="hidRunFinished" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="RunFinishedModalExtender" runat="server" TargetControlID="hidRunFinished" PopupControlID="PanelRunFinished" />
    <asp:Panel ID="PanelRunFinished" runat="server">
        <asp:Label ID="lbllSelectTestSet" runat="server" Text="Run" />
        <asp:UpdatePanel ID="lblRunFinishedUpdatePanel" runat="server" UpdateMode="Conditional">
            <ContentTemplate><asp:Label ID="lblRunFinished" runat="server" /></ContentTemplate>
        </asp:UpdatePanel>
        <asp:Button ID="btnRestart" runat="server" Text="Restart" />
        <asp:Button ID="btnOpenOffline" runat="server" Text="Open offline results" />
        <asp:Button ID="btnFinishedRunClose" runat="server" Text="Close" OnClientClick="return false;" />
    </asp:Panel>
    <asp:HiddenField ID="hidRunEndgingNotification" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="RunEndingNotificationModalExtender" runat="server" TargetControlID="hidRunEndgingNotification" PopupControlID="RunEndingNotificationPanel" />
    <asp:Panel ID="RunEndingNotificationPanel" runat="server">
        <uc:RunEndingNotificationCntrl ID="RunEndingNotification" runat="server" />
    </asp:Panel>
    <telerik:RadWindowManager ID="RadWindowManagerEditSiS" runat="server" />
    <telerik:RadWindow ID="RadWindowEditSiS" runat="server" />
</asp:Content>
