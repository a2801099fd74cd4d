<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.GroupsGridCntrl" %>
<asp:UpdatePanel ID="GroupsUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:GridView ID="GroupsGrid" runat="server" AutoGenerateColumns="false" DataKeyNames="GroupName" OnRowCommand="GroupsGrid_RowCommand">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate><asp:CheckBox ID="chkSelected" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Group">
                    <ItemTemplate>
                        <asp:LinkButton ID="lnkGroup" runat="server" CommandName="SelectGroup" CommandArgument='<%# Eval("GroupName") %>' Text='<%# Eval("GroupName") %>' Font-Bold='<%# IsEdited(Container.DataItem) %>' />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="ScriptName" HeaderText="Script" />
                <asp:TemplateField HeaderText="Vusers">
                    <ItemTemplate>
                        <asp:TextBox ID="txtVusers" runat="server" AutoPostBack="true" OnTextChanged="txtVusers_TextChanged" Text='<%# VusersText(Container.DataItem) %>' Enabled='<%# IsVusersEditable %>' />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="LoadGenerators" HeaderText="Load generators" />
            </Columns>
        </asp:GridView>
    </ContentTemplate>
</asp:UpdatePanel>
