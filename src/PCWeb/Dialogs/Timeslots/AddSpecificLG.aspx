<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.Timeslots.AddSpecificLG" Title="Specific Load Generators" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updatePanelTimeslots" runat="server">
        <ContentTemplate>
            <telerik:RadGrid ID="gridLgs" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnNeedDataSource="GridViewControl_NeedDataSource">
                <MasterTableView DataKeyNames="Id">
                    <Columns>
                        <telerik:GridClientSelectColumn UniqueName="Select" />
                        <telerik:GridTemplateColumn HeaderText="Purpose" UniqueName="Purpose">
                            <ItemTemplate><%# GetHostPurpose(Eval("Purpose")) %></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn DataField="Name" HeaderText="Name" UniqueName="Name" />
                        <telerik:GridBoundColumn DataField="Location" HeaderText="Location" UniqueName="Location" />
                    </Columns>
                </MasterTableView>
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
</asp:Content>
