<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.WorkloadToolBar" %>
<telerik:RadToolBar ID="groupsToolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
    <Items>
        <telerik:RadToolBarButton ID="SelectScripts" runat="server" ItemEnumID="SelectScripts" Text="Select scripts" PostBack="false" />
        <telerik:RadToolBarButton ID="ViewScript" runat="server" ItemEnumID="ViewScript" Text="View script" PostBack="false" />
        <telerik:RadToolBarButton ID="EditScriptParameters" runat="server" ItemEnumID="EditScriptParameters" Text="Edit parameters" PostBack="false" />
        <telerik:RadToolBarButton ID="DeleteGroup" runat="server" ItemEnumID="DeleteGroup" Text="Delete group" CommandName="DeleteGroup" />
        <telerik:RadToolBarButton runat="server" IsSeparator="true" />
        <telerik:RadToolBarButton ID="EditRuntimeSettings" runat="server" ItemEnumID="EditRuntimeSettings" Text="Edit run-time settings" PostBack="false" />
        <telerik:RadToolBarButton ID="DuplicateRuntimeSettings" runat="server" ItemEnumID="DuplicateRuntimeSettings" Text="Duplicate run-time settings" PostBack="false" />
        <telerik:RadToolBarButton runat="server" IsSeparator="true" />
        <telerik:RadToolBarButton ID="EditCommandLine" runat="server" ItemEnumID="EditCommandLine" Text="Edit command line" PostBack="false" />
        <telerik:RadToolBarButton ID="SetRelativeDistribution" runat="server" ItemEnumID="SetRelativeDistribution" Text="Relative distribution" PostBack="false" />
        <telerik:RadToolBarButton ID="ViewRendezvous" runat="server" ItemEnumID="ViewRendezvous" Text="Rendezvous" PostBack="false" />
        <telerik:RadToolBarButton ID="DuplicateSchedulerSettings" runat="server" ItemEnumID="DuplicateSchedulerSettings" Text="Duplicate scheduler settings" PostBack="false" />
        <telerik:RadToolBarButton runat="server" IsSeparator="true" />
        <telerik:RadToolBarButton ID="HostDistribution" runat="server" ItemEnumID="DistributeEqually" PostBack="false">
            <ItemTemplate>
                Load generators distribution
                <telerik:RadComboBox ID="cmbLGDistribution" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbLGDistribution_SelectedIndexChanged" />
            </ItemTemplate>
        </telerik:RadToolBarButton>
        <telerik:RadToolBarButton ID="LGProperties" runat="server" Text="Load generator properties" PostBack="false" />
        <telerik:RadToolBarButton ID="NumberOfLGs" runat="server" ItemEnumID="SetLGs" PostBack="false">
            <ItemTemplate>
                <asp:Label ID="lblLoadGenerators" runat="server" Text="Load generators:" />
                <asp:TextBox ID="txtLoadGenerators" runat="server" AutoPostBack="true" OnTextChanged="txtLoadGenerators_TextChanged" />
            </ItemTemplate>
        </telerik:RadToolBarButton>
        <telerik:RadToolBarButton ID="ConfigHostDemands" runat="server" ItemEnumID="ConfigHostDemands" Text="Configure host demands" PostBack="false" />
        <telerik:RadToolBarButton ID="AssignMultipleHosts" runat="server" ItemEnumID="AssignMultipleHosts" Text="Assign load generators to multiple groups" PostBack="false" />
        <telerik:RadToolBarButton ID="AssignLGS" runat="server" ItemEnumID="AssignLG" Text="Assign load generators" PostBack="false" />
        <telerik:RadToolBarButton ID="NetworkVirtualization" runat="server" ItemEnumID="NetworkVirtualization" Text="Network virtualization" PostBack="false" />
        <telerik:RadToolBarButton runat="server" IsSeparator="true" />
        <telerik:RadToolBarDropDown runat="server" Text="Advanced">
            <Buttons>
                <telerik:RadToolBarButton ID="ServicesSimulationConfiguration" runat="server" Text="Services simulation" PostBack="false" />
                <telerik:RadToolBarButton ID="ProductionDataFromPAL" runat="server" Text="Production data" CommandName="ProductionDataFromPAL" PostBack="false" />
                <telerik:RadToolBarButton ID="AnalysisTemplateAttachment" runat="server" Text="Analysis template" PostBack="false" />
            </Buttons>
        </telerik:RadToolBarDropDown>
    </Items>
</telerik:RadToolBar>
<asp:HiddenField ID="deleteGroupMsg" runat="server" Value="Delete the selected groups?" />
<asp:HiddenField ID="persistencyDeleteGroupKey" runat="server" />
<asp:HiddenField ID="suppressMessage" runat="server" />
<asp:Button ID="btnHiddenDelete" runat="server" style="display:none" OnClick="btnHiddenDelete_Click" />
