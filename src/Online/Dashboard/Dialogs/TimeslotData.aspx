<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.TimeslotData" Title="Timeslot Duration" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelAllData" runat="server">
        <ContentTemplate>
            <asp:Label ID="tsRemainingTime" runat="server" Text="Time left:" /> <asp:Label ID="tsRemainingTimeValue" runat="server" />
            <input type="radio" id="radioExtend" name="TimeslotChange" value="extend" runat="server" checked="true" /><label for="radioExtend">Extend by</label>
            <telerik:RadNumericTextBox ID="txtExtendMinutes" runat="server" MinValue="0" Value="0" />
            <asp:Label ID="Label2" runat="server" Text="minutes" />
            <input type="radio" id="radioShorten" name="TimeslotChange" value="shorten" runat="server" /><label for="radioShorten">Shorten by</label>
            <telerik:RadNumericTextBox ID="txtShortenMinutes" runat="server" MinValue="0" Value="0" />
            <asp:Label ID="Label3" runat="server" Text="minutes" />
            <asp:Label ID="lblCreateMessagesTitle" runat="server" Text="Messages" />
            <asp:Label ID="Label1" runat="server" />
            <img id="notificationImg" runat="server" alt="" />
            <asp:Label ID="userNotification" runat="server" />
            <a id="hypMoreInfo" runat="server" href="#">More information</a>
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnRefresh" runat="server" Text="Refresh" />
    <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApply_Click" />
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
</asp:Content>
