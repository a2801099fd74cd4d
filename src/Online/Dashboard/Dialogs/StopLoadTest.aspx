<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.StopLoadTest" Title="Stop Run" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelAllData" runat="server">
        <ContentTemplate>
            <input type="radio" id="RadioDoNothing" name="PostRunAction" value="0" runat="server" /><label for="RadioDoNothing">Do nothing</label>
            <input type="radio" id="RadioCollate" name="PostRunAction" value="1" runat="server" /><label for="RadioCollate">Collate results</label>
            <input type="radio" id="RadioCollateAndAnalyse" name="PostRunAction" value="2" runat="server" /><label for="RadioCollateAndAnalyse">Collate and analyze results</label>
            <asp:Image ID="infoIcon" runat="server" />
            <site:CheckBoxHPX ID="chcBoxFreeTimeSlot" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="_btnOk" runat="server" Text="Stop" OnClick="btnStop_Click" />
    <asp:Button ID="_btnCancel" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
</asp:Content>
