<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Views.MonitorView" %>
<asp:Label ID="comparingToMesage" runat="server" />
<div id="divMain" runat="server">
    <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false">
        <MasterTableView>
            <GroupByExpressions>
                <telerik:GridGroupByExpression>
                    <SelectFields><telerik:GridGroupByField FieldName="Host" /></SelectFields>
                    <GroupByFields><telerik:GridGroupByField FieldName="Host" /></GroupByFields>
                </telerik:GridGroupByExpression>
            </GroupByExpressions>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="btnPageSizeChange" runat="server" Style="display:none" OnClick="btnPageSizeChange_Click" />
</div>
<div id="divErr" runat="server" style="display:none"><asp:Label ID="lblErr" runat="server" /></div>
