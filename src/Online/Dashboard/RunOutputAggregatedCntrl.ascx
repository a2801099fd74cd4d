<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.Online.RunOutputAggregatedCntrl" %>
<asp:UpdatePanel ID="RunOutputUpdatePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <asp:HiddenField ID="hidPageSize" runat="server" />
        <asp:Button ID="btnPageSizeChange" runat="server" Text="Page size" OnClick="btnPageSizeChange_Click" style="display: none" />
        <telerik:RadGrid ID="RunOutputRadGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true"
            OnNeedDataSource="RunOutputRadGrid_NeedDataSource" OnItemCreated="RunOutputRadGrid_ItemCreated" OnItemDataBound="RunOutputRadGrid_ItemDataBound">
            <MasterTableView DataKeyNames="ScriptId">
                <Columns>
                    <telerik:GridBoundColumn UniqueName="ScriptName" DataField="ScriptName" HeaderText="Script" />
                    <telerik:GridTemplateColumn UniqueName="TotalMessages" DataField="TotalMessages" HeaderText="Total"><ItemTemplate><asp:HyperLink runat="server" Text='<%# Eval("TotalMessages") %>' /></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn UniqueName="TotalErrors" DataField="TotalErrors" HeaderText="Errors"><ItemTemplate><asp:HyperLink runat="server" Text='<%# Eval("TotalErrors") %>' /></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn UniqueName="TotalWarnnings" DataField="TotalWarnnings" HeaderText="Warnings"><ItemTemplate><asp:HyperLink runat="server" Text='<%# Eval("TotalWarnnings") %>' /></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn UniqueName="TotalDebugMessages" DataField="TotalDebugMessages" HeaderText="Debug"><ItemTemplate><asp:HyperLink runat="server" Text='<%# Eval("TotalDebugMessages") %>' /></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn UniqueName="TotalOutputMessages" DataField="TotalOutputMessages" HeaderText="Output"><ItemTemplate><asp:HyperLink runat="server" Text='<%# Eval("TotalOutputMessages") %>' /></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </ContentTemplate>
</asp:UpdatePanel>
