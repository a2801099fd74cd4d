<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsJ2EENETConfigWindow" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:ObjectDataSource ID="probes" runat="server" />
    <asp:Label ID="lblServerNameConfigurationTitle" runat="server" Text="J2EE/.NET diagnostics" />
    <asp:Label ID="lblConfigurationTitle" runat="server" Text="Configuration" />
    <asp:Label ID="lblSelect" runat="server" Text="Select the probes:" />
    <asp:UpdatePanel ID="ProbesGridUpdatePanel" runat="server">
        <ContentTemplate>
            <telerik:RadGrid ID="ProbesGrid" runat="server" AutoGenerateColumns="false" OnSortCommand="ProbesGrid_OnSortCommand" OnPageIndexChanged="ProbesGrid_PageIndexChanged">
                <MasterTableView DataKeyNames="oid">
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="isenabled">
                            <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" AutoPostBack="true" Checked='<%# GetAllChecked() %>' OnCheckedChanged="ChkAllProbes_CheckedChanged" /></HeaderTemplate>
                            <ItemTemplate><asp:CheckBox ID="chkProbe" runat="server" AutoPostBack="true" oid='<%# Eval("oid") %>' Checked='<%# GetChecked(Eval("isenabled")) %>' OnCheckedChanged="ChkProbe_CheckedChanged" /></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Probe" />
                        <telerik:GridBoundColumn UniqueName="Server" DataField="Server" HeaderText="Server" />
                        <telerik:GridBoundColumn UniqueName="Port" DataField="Port" HeaderText="Port" />
                        <telerik:GridBoundColumn UniqueName="status" DataField="status" HeaderText="Status" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:CheckBox ID="cbFirewallBetweenMediatorController" runat="server" Text="There is a firewall between the mediator and the controller" />
    <asp:CheckBox ID="cbMonitorServerRequests" runat="server" Text="Monitor server requests" />
    <asp:LinkButton ID="lnkTroubleshoot" runat="server" Text="Troubleshoot" OnClientClick="return false;" />
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    <asp:HiddenField ID="j2eeServer" runat="server" />
    <asp:HiddenField ID="decPass" runat="server" />
    <asp:HiddenField ID="usingHttps" runat="server" />
    <asp:HiddenField ID="IsMiListener" runat="server" />
    <asp:HiddenField ID="IsActiveJ2EE" runat="server" />
    <asp:HiddenField ID="IsOverFW" runat="server" />
    <asp:HiddenField ID="IsMonitorRequests" runat="server" />
    <asp:HiddenField ID="SessionID" runat="server" />
</asp:Content>
