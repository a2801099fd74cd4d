<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.StartRun" %>
<%@ Register TagPrefix="uc" Namespace="IXVEVO.PC.Web.UI.UserSite.UserControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelLogin" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <div id="pnlStartRunError" runat="server">
                <asp:Label ID="lblTestNotValid" runat="server" />
                <asp:Label ID="lblTestNotValidFix" runat="server" />
                <asp:Button ID="btnOK" runat="server" Text="OK" OnClientClick="onStartRunClose();return false;" />
            </div>
            <div id="pnlStartRun" runat="server">
                <telerik:RadToolBar ID="TestInstanceToolBar" runat="server">
                    <Items>
                        <telerik:RadToolBarButton CommandName="Assign" PostBack="false" />
                    </Items>
                </telerik:RadToolBar>
                <uc:TabStrip ID="timeSlotMode" runat="server" />
                <asp:PlaceHolder ID="reservations" runat="server">
                    <asp:PlaceHolder ID="NoTimeSlotsMessage" runat="server" Visible="false">
                        <img id="imgNoTimeslot" runat="server" alt="" src="~/Images/blank.gif" />
                        <asp:Label ID="lblNoTimeSlot" runat="server" />
                    </asp:PlaceHolder>
                    <telerik:RadGrid ID="listIReservations" runat="server" AutoGenerateColumns="false">
                        <MasterTableView DataKeyNames="Id,EndTime">
                            <Columns>
                                <telerik:GridBoundColumn DataField="Id" HeaderText="ID" UniqueName="Id" />
                                <telerik:GridBoundColumn DataField="Name" HeaderText="Name" UniqueName="Name" />
                                <telerik:GridBoundColumn DataField="StartTime" HeaderText="Start" UniqueName="StartTime" />
                                <telerik:GridBoundColumn DataField="DurationInMinutes" HeaderText="Time left" UniqueName="DurationInMinutes" />
                            </Columns>
                        </MasterTableView>
                    </telerik:RadGrid>
                </asp:PlaceHolder>
                <asp:PlaceHolder ID="phProperties" runat="server">
                    <h3 id="lblTimeslotProperties" runat="server"></h3>
                    <asp:Label ID="Label3" runat="server" Text="Duration:" />
                    <div id="Duration" runat="server">
                        <telerik:RadNumericTextBox ID="rntHours" runat="server" MinValue="0" /> h
                        <telerik:RadNumericTextBox ID="rntMins" runat="server" MinValue="0" MaxValue="59" /> min
                    </div>
                    <asp:Label ID="Label4" runat="server" Text="Resources:" />
                    <asp:LinkButton ID="lnkResources" runat="server" OnClientClick="openRequestedResources();return false;" />
                    <asp:Label ID="lblVudsCaption" runat="server" />
                    <asp:Label ID="lblVusers" runat="server" />
                    <asp:LinkButton ID="lnkNumericVuds" runat="server" OnClientClick="return false;" />
                    <asp:HiddenField ID="hdnVudsAmount" runat="server" OnValueChanged="hdnVudsAmountChanged" />
                    <telerik:RadNumericTextBox ID="radNumericVuds" runat="server" MinValue="0" />
                    <asp:Label ID="lblVuds" runat="server" />
                    <asp:Label ID="Label1" runat="server" Text="Post-run action:" />
                    <telerik:RadComboBox ID="ddlPostRunAction" runat="server" />
                    <asp:Image ID="infoIcon" runat="server" ImageUrl="~/Images/blank.gif" />
                    <asp:PlaceHolder ID="placeHolderEnviroments" runat="server" />
                    <div id="lblRealizedDiv" runat="server" visible="false">
                        <asp:Label ID="lblRealizedTopologies" runat="server" Text="Realized topology:" />
                        <telerik:RadComboBox ID="realizedTopologies" runat="server" />
                    </div>
                </asp:PlaceHolder>
                <asp:Button ID="btnCalc" runat="server" Text="Calculate availability" OnClick="btnCalc_Click" />
                <div id="AvailabilityResultsDiv" runat="server">
                    <asp:Label ID="Label2" runat="server" Text="Availability:" />
                    <asp:UpdatePanel ID="updatepanelAvailabilityResults" runat="server">
                        <ContentTemplate>
                            <img id="imgTimeslot" runat="server" alt="" src="~/Images/blank.gif" />
                            <asp:Label ID="lblAvailabilityResults" runat="server" />
                            <asp:BulletedList ID="lbValidity" runat="server" />
                        </ContentTemplate>
                    </asp:UpdatePanel>
                </div>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Button ID="btnRun" runat="server" Text="Run" OnClick="btnRun_Click" />
            <asp:HiddenField ID="IsRunButtonClicked" runat="server" />
            <asp:HiddenField ID="TestIDHidden" runat="server" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_OnClick" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
