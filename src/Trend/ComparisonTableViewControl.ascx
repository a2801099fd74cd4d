<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.ComparisonTableViewControl" %>
<asp:UpdatePanel ID="panelLine" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:Button ID="wpRefresh" runat="server" Style="display:none" />
        <asp:Button ID="btnPageSizeChange" runat="server" Style="display:none" OnClick="btnPageSizeChange_Click" />
        <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false">
            <MasterTableView>
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Name"><ItemTemplate> <asp:Label ID="lblName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Type"><ItemTemplate> <asp:Label ID="lblType" runat="server" Text='<%# Eval("Type") %>' /></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <table id="tblErr" runat="server" style="display:none"><tr><td><asp:Label ID="lblErr" runat="server" /></td></tr></table>
    </ContentTemplate>
</asp:UpdatePanel>
