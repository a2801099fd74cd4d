<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DuplicateScheduleSettingsMultiple" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UppDuplicateRTS" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label1" runat="server" Text="Copy the schedule of:" />
            <asp:UpdatePanel ID="SourceGroupUpdatePanel" runat="server">
                <ContentTemplate>
                    <asp:DropDownList ID="ddlSourceGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSourceGroup_IndexChanged" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:Label ID="Label2" runat="server" Text="To the groups:" />
            <telerik:RadGrid ID="RadGridTargetGroups" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnNeedDataSource="RadGridTargetGroups_NeedDataSource">
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="GroupName" DataField="GroupName" HeaderText="Group" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
    <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApply_Click" />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
</asp:Content>
