<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.SEV.ConfigureVirtualizationServersDialog" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <h3>Virtualization Servers</h3>
    <asp:UpdatePanel ID="SVRadGridUpdatePanel" runat="server">
        <ContentTemplate>
            <telerik:RadGrid ID="VirtualizationServersRadGrid" runat="server" AutoGenerateColumns="false"
                OnNeedDataSource="OnVirtualizationServersRadGridNeedDataSource" OnUpdateCommand="OnVirtualizationServersRadGridUpdateCommand"
                OnSelectedIndexChanged="OnSelectedIndexChanged" OnPreRender="OnVirtualizationServersRadGridPreRender">
                <MasterTableView DataKeyNames="UriAddress">
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="UriAddress" DataField="UriAddress" HeaderText="Server" />
                        <telerik:GridTemplateColumn UniqueName="User" HeaderText="User">
                            <ItemTemplate><asp:Label ID="UserLabel" runat="server" Text='<%# Eval("User") %>' /></ItemTemplate>
                            <EditItemTemplate><telerik:RadTextBox ID="UserTextBox" runat="server" Text='<%# Eval("User") %>' /></EditItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="Password" HeaderText="Password">
                            <ItemTemplate><asp:Label ID="PasswordLabel" runat="server" /></ItemTemplate>
                            <EditItemTemplate>
                                <asp:Label ID="PasswordLabel" runat="server" Visible="false" />
                                <telerik:RadTextBox ID="PasswordTextBox" runat="server" TextMode="Password" />
                                <asp:LinkButton ID="btnUpdate" runat="server" CommandName="Update" Text="Save" />
                            </EditItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridButtonColumn UniqueName="Select" CommandName="Select" Text="Edit" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <site:AuthorizationButton ID="btnOk" runat="server" Text="OK" OnClientClick="window.close();return false;" />
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
</asp:Content>
