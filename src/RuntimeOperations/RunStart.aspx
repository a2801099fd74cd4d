<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.RuntimeOperations.RunStart" Title="Starting Run" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div id="divHeader" runat="server">
                <table id="tblMasthead" runat="server" visible="false">
                    <tr>
                        <td><asp:Image ID="Image1" runat="server" /><asp:Image ID="Image2" runat="server" /></td>
                        <td><asp:Label ID="lblDomainLabel" runat="server" Text="Domain:" /> <asp:Label ID="lblDomainName" runat="server" /></td>
                        <td><asp:Label ID="lblProjectLabel" runat="server" Text="Project:" /> <asp:Label ID="lblProjectName" runat="server" /></td>
                        <td><asp:Label ID="lblUsernameLabel" runat="server" Text="User:" /> <asp:Label ID="lblUsername" runat="server" /></td>
                        <td><asp:Label ID="lblRunIDLabel" runat="server" Text="Run ID:" /> <asp:Label ID="lblRunID" runat="server" /></td>
                    </tr>
                </table>
            </div>
            <asp:Image ID="Play" runat="server" />
            <span id="spanRunStartStatus" runat="server"><asp:Label ID="lblRunStartStatus" runat="server" /></span>
            <asp:Label ID="lblTimeslotsDetails" runat="server" Text="Timeslot details" />
            <asp:Label ID="lblTimeslotNameTitle" runat="server" Text="Name:" /> <asp:Label ID="lblTimeslotName" runat="server" />
            <asp:Label ID="lblTimeslotDurationTitle" runat="server" Text="Duration:" /> <asp:Label ID="lblTimeslotDuration" runat="server" />
            <asp:Label ID="lblTimeslotVusersTitle" runat="server" Text="Vusers:" /> <asp:Label ID="lblTimeslotVusers" runat="server" />
            <asp:Label ID="lblTimeslotStartTimeTitle" runat="server" Text="Start time:" /> <asp:Label ID="lblTimeslotStartTime" runat="server" />
            <asp:Label ID="lblTimeslotMachinesTitle" runat="server" Text="Hosts:" /> <asp:Label ID="lblTimeslotMachines" runat="server" />
            <table id="tblProgressBar" runat="server"></table>
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            <div id="divMain" runat="server">
                <asp:Repeater ID="repeaterMainTable" runat="server">
                    <ItemTemplate>
                        <div><%# ConvertEnumToName(Eval("SubAction")) %> <%# FillStatusColumn(Eval("Status")) %></div>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
            <asp:Timer ID="timerUpdater" runat="server" Interval="3000" Enabled="false" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Label ID="lblMessages" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelMessages" runat="server">
        <ContentTemplate><asp:Literal ID="lblMessagesText" runat="server" /></ContentTemplate>
    </asp:UpdatePanel>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
</asp:Content>
