<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.RuntimeOperations.InitializingRun" Title="Initializing Run" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="lblInitializingRun" runat="server" Text="Initializing run" />
            <asp:Label ID="lblTestNameTitle" runat="server" Text="Test:" /> <asp:Label ID="lblTestName" runat="server" />
            <asp:Label ID="lblRunByName" runat="server" />
            <asp:Label ID="lblTimeslotStartTime" runat="server" />
            <asp:Label ID="lblTimeslotDurationTitle" runat="server" Text="Duration:" /> <asp:Label ID="lblTimeslotDuration" runat="server" />
            <asp:Label ID="lblTimeslotVusersTitle" runat="server" Text="Vusers:" /> <asp:Label ID="lblTimeslotVusers" runat="server" />
            <asp:Label ID="lblTimeslotMachinesTitle" runat="server" Text="Hosts:" /> <asp:Label ID="lblTimeslotMachines" runat="server" />
            <asp:Label ID="lblProcessing" runat="server" Text="Processing" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            <asp:Button ID="btnLaunchOnline" runat="server" Text="Go to the run" OnClick="btnLaunchOnline_Click" />
            <asp:Button ID="btnRefreshRunInfo" runat="server" Text="Refresh" OnClick="btnRefreshRunInfo_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel2" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblStepName" runat="server" Text="Step" />
            <asp:Label ID="lblDescriptionTitle" runat="server" Text="Description" />
            <asp:Label ID="lblStatusTitle" runat="server" Text="Status" />
            <div id="steps"></div>
            <asp:Label ID="lblSystemMessages" runat="server" Text="System messages" />
            <asp:Label ID="lblCompleted" runat="server" Text="Completed" />
            <asp:Label ID="lblFailed" runat="server" Text="Failed" />
            <asp:Label ID="lblInProgress" runat="server" Text="In progress" />
            <asp:Label ID="lblNotStarted" runat="server" Text="Not started" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
