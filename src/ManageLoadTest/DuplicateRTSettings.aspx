<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DuplicateRTSettings" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UppDuplicateRTS" runat="server">
        <ContentTemplate>
            <asp:Panel ID="panelNoDuplication" runat="server" Visible="false">
                <asp:Label ID="lblNoDuplication" runat="server" Text="The test needs at least two groups to copy run-time settings." />
            </asp:Panel>
            <asp:Panel ID="panelDuplicate" runat="server" Visible="false">
                <asp:Label ID="lblSelectGroups" runat="server" Text="Copy the settings of:" />
                <telerik:RadComboBox ID="ddlSourceGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSourceGroups_IndexChanged" />
                <asp:Panel ID="panelTargetNoGroups" runat="server">
                    <asp:Label ID="lblNoTargetGroups" runat="server" Text="No group can take these settings. " />
                </asp:Panel>
                <asp:Panel ID="panelTargetGroups" runat="server">
                    <asp:Label ID="lblTargetGroups" runat="server" Text="To the groups:" />
                    <telerik:RadGrid ID="RadGridTargetGroups" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnNeedDataSource="RadGridTargetGroups_NeedDataSource">
                        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                        <MasterTableView>
                            <Columns>
                                <telerik:GridBoundColumn UniqueName="GroupName" DataField="GroupName" HeaderText="Group" />
                            </Columns>
                        </MasterTableView>
                    </telerik:RadGrid>
                </asp:Panel>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
