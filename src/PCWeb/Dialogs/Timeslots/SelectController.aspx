<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.Timeslots.SelectController" Title="Controller" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updatePanelTimeslots" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblHeader" runat="server" Text="Controller:" />
            <asp:RadioButtonList ID="radioList" runat="server">
                <asp:ListItem Text="Automatch" Value="Automatch" />
                <asp:ListItem Text="Specific" Value="Specific" />
            </asp:RadioButtonList>
            <telerik:RadGrid ID="gridControllers" runat="server" AutoGenerateColumns="false" OnNeedDataSource="GridViewControl_NeedDataSource">
                <MasterTableView DataKeyNames="Id">
                    <Columns>
                        <telerik:GridTemplateColumn HeaderText="Purpose" UniqueName="Purpose">
                            <ItemTemplate><%# GetHostPurpose(Eval("Purpose")) %></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn DataField="Name" HeaderText="Name" UniqueName="Name" />
                        <telerik:GridBoundColumn DataField="Location" HeaderText="Location" UniqueName="Location" />
                    </Columns>
                </MasterTableView>
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
            </telerik:RadGrid>
            <asp:CheckBox ID="reserveControlerAndLG" runat="server" Text="The controller also acts as a load generator" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
</asp:Content>
