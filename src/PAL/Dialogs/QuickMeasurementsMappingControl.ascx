<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.QuickMeasurementsMappingControl" %>
<telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnMappingToolbarButtonClick">
    <Items>
        <telerik:RadToolBarButton CommandName="Import" Text="Import" />
        <telerik:RadToolBarButton CommandName="Delete" Text="Delete" />
    </Items>
</telerik:RadToolBar>
<telerik:RadGrid ID="mappingList" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
    <MasterTableView>
        <Columns>
            <telerik:GridItemColumn UniqueName="Production" HeaderText="Production measurement (items)" />
            <telerik:GridTemplateColumn UniqueName="Testing" HeaderText="Testing measurements">
                <ItemTemplate>
                    <telerik:RadComboBox ID="testingNames" runat="server" Width="250px">
                        <ItemTemplate>
                            <asp:CheckBox runat="server" />
                        </ItemTemplate>
                    </telerik:RadComboBox>
                </ItemTemplate>
            </telerik:GridTemplateColumn>
            <telerik:GridTemplateColumn UniqueName="MappingName" HeaderText="Mapping name">
                <ItemTemplate>
                    <asp:TextBox ID="txtMappingName" runat="server" MaxLength="100" />
                </ItemTemplate>
            </telerik:GridTemplateColumn>
            <telerik:GridTemplateColumn UniqueName="Status" HeaderText="">
                <ItemTemplate>
                    <asp:Image ID="imgStatus" runat="server" Visible="false" />
                </ItemTemplate>
            </telerik:GridTemplateColumn>
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
<table id="tblErr" runat="server" style="display:none"><tr><td><asp:Label ID="lblErr" runat="server" /></td></tr></table>
<asp:UpdatePanel ID="panelLegend" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <table id="LegendTable" runat="server" width="100%">
            <tr>
                <td>
                    <asp:ImageButton ID="imgLegendArrow" runat="server" OnClick="LegendArrow_Click" />
                    <asp:Label ID="lblLegendTitle" runat="server" />
                </td>
            </tr>
            <tr id="LegendRow" runat="server">
                <td>
                    <div id="LegendDiv" runat="server" style="height:80px">
                        <asp:UpdatePanel ID="panelRefresh" runat="server" UpdateMode="Conditional">
                            <ContentTemplate><asp:Table ID="Legend" runat="server" Width="100%" /></ContentTemplate>
                        </asp:UpdatePanel>
                    </div>
                </td>
            </tr>
        </table>
        <asp:HiddenField ID="hidLegendHeaderStyle" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
<asp:HiddenField ID="hidNumberOfImportedMappings" runat="server" Value="-1" />
<asp:HiddenField ID="hidNumberOfImportedGroups" runat="server" Value="-1" />
<asp:UpdatePanel ID="UpdatePanelMsgs" runat="server">
    <ContentTemplate><asp:Label ID="lblMessages" runat="server" /></ContentTemplate>
</asp:UpdatePanel>
