<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.ValidationResultsWindow" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadGrid ID="validityTable" runat="server" AutoGenerateColumns="false" OnNeedDataSource="GetInvalidity" OnItemCreated="OnValidityGridItemCreated">
        <MasterTableView>
            <Columns>
                <telerik:GridTemplateColumn UniqueName="Image"><ItemTemplate><asp:Image ID="imgLevel" runat="server" ImageUrl='<%# GetErrorImage(Eval("Level")) %>' /></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="Level" DataField="Level" HeaderText="Level" />
                <telerik:GridBoundColumn UniqueName="Reason" DataField="Reason" HeaderText="Reason" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
