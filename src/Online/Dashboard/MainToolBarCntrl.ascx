<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.MainToolBarCntrl" %>
<asp:HiddenField ID="hidRefreshRate" runat="server" />
<asp:HiddenField ID="hidHelpUrl" runat="server" />
<telerik:RadToolBar ID="MainToolBar" runat="server" OnButtonClick="OnMainToolbarButtonClick">
    <Items>
        <telerik:RadToolBarButton runat="server" CommandName="Graphs" Text="Graphs" />
        <site:AuthorizationToolBarButton ID="_vusersDetails" runat="server" CommandName="VusersDetails" Text="Vusers" PostBack="false" />
        <site:AuthorizationToolBarButton ID="_runVusers" runat="server" CommandName="RunVusers" Text="Run Vusers" PostBack="false" />
        <site:AuthorizationToolBarButton ID="_stopLT" runat="server" CommandName="StopLT" Text="Stop run" />
        <site:AuthorizationToolBarButton ID="_stopLTNow" runat="server" CommandName="StopNow" Text="Stop now" Visible="false" />
        <telerik:RadToolBarButton runat="server" IsSeparator="true" />
        <telerik:RadToolBarDropDown ID="_designSchedule" runat="server" Text="Design">
            <Buttons>
                <site:AuthorizationToolBarButton ID="_designGroups" runat="server" CommandName="DesignGroups" Text="Groups" PostBack="false" />
                <site:AuthorizationToolBarButton ID="_designScheduler" runat="server" CommandName="DesignScheduler" Text="Scheduler" PostBack="false" />
            </Buttons>
        </telerik:RadToolBarDropDown>
        <telerik:RadToolBarDropDown ID="_monitors" runat="server" Text="Monitors">
            <Buttons>
                <site:AuthorizationToolBarButton ID="_mofw" runat="server" CommandName="MOFW" Text="Monitors over firewall" PostBack="false" />
            </Buttons>
        </telerik:RadToolBarDropDown>
        <site:AuthorizationToolBarButton ID="_rendezvous" runat="server" CommandName="Rendezvous" Text="Rendezvous" PostBack="false" />
        <telerik:RadToolBarButton runat="server" IsSeparator="true" />
        <site:AuthorizationToolBarButton ID="_loadGenerators" runat="server" CommandName="LoadGenerators" Text="Load generators" PostBack="false" />
        <site:AuthorizationToolBarButton ID="_timeslot" runat="server" CommandName="Timeslot" Text="Timeslot" PostBack="false" />
        <telerik:RadToolBarButton runat="server" CommandName="Groups" Text="Groups" />
        <telerik:RadToolBarButton runat="server" CommandName="Transaction" Text="Transactions" />
        <telerik:RadToolBarButton runat="server" CommandName="Messages" Text="Messages" />
        <telerik:RadToolBarButton ID="_servicesSimulationToolBarButton" runat="server" CommandName="ServicesSimulation" Text="Services simulation" PostBack="false" />
        <telerik:RadToolBarButton runat="server" IsSeparator="true" />
        <site:AuthorizationToolBarButton ID="_addToPAL" runat="server" CommandName="AddToPAL" Text="Add to production analysis" PostBack="false" />
        <telerik:RadToolBarButton ID="Filter" runat="server" CommandName="Filter" PostBack="false">
            <ItemTemplate><asp:TextBox ID="txtDashboardFilterValue" runat="server" /></ItemTemplate>
        </telerik:RadToolBarButton>
        <telerik:RadToolBarButton ID="_runsTrend" runat="server" CommandName="RunsTrend" Text="Runs trend" PostBack="false" />
        <site:HelpToolBarButton ID="btnHelp" runat="server" Text="Help" />
    </Items>
</telerik:RadToolBar>
