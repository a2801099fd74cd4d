<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.SelectMeasurements" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <table width="100%">
        <tr>
            <td id="measurmentTypes" runat="server" valign="top" style="width:200px">
                <asp:Label ID="Label1" runat="server" Text="Measurement types" />
                <telerik:RadTreeView ID="dataTypes" runat="server" CheckBoxes="true" />
            </td>
            <td valign="top">
                <asp:Label ID="Label2" runat="server" Text="Measurements" />
                <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
                    <Tabs>
                        <telerik:RadTab Text="Traffic filter" PageViewID="PageView2" />
                        <telerik:RadTab Text="Measurements" PageViewID="PageView1" />
                    </Tabs>
                </telerik:RadTabStrip>
                <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
                    <telerik:RadPageView ID="PageView1" runat="server">
                        <asp:Label ID="messageLabel2" runat="server" Text="The selected measurements are shown in every view of the report." />
                        <asp:UpdatePanel ID="updatePanel1" runat="server">
                            <ContentTemplate>
                                <telerik:RadGrid ID="Msrs" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowMultiRowSelection="true"
                                    OnNeedDataSource="GridViewControl_NeedDataSource" OnItemCreated="GridViewControl_ItemCreated" OnItemDataBound="GridViewControl_ItemDataBound">
                                    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                                    <MasterTableView DataKeyNames="MappingTypeE">
                                        <Columns>
                                            <telerik:GridBoundColumn UniqueName="MappingType" DataField="MappingType" HeaderText="Type" />
                                            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                                        </Columns>
                                    </MasterTableView>
                                </telerik:RadGrid>
                                <asp:Button ID="btnPageSizeChange" runat="server" Style="display:none" OnClick="btnPageSizeChange_Click" />
                            </ContentTemplate>
                        </asp:UpdatePanel>
                    </telerik:RadPageView>
                    <telerik:RadPageView ID="PageView2" runat="server">
                        <asp:Label ID="messageLabel" runat="server" Text="The busiest transactions that together make up this share of each item's traffic are shown." />
                        <asp:UpdatePanel ID="updatePanelPercentage" runat="server">
                            <ContentTemplate>
                                <telerik:RadGrid ID="reportItemsGrid" runat="server" AutoGenerateColumns="false"
                                    OnNeedDataSource="reportItemsGrid_NeedDataSource" OnItemDataBound="reportItemsGrid_ItemDataBound">
                                    <MasterTableView>
                                        <Columns>
                                            <telerik:GridBoundColumn UniqueName="ID" DataField="ID" HeaderText="ID" />
                                            <telerik:GridBoundColumn UniqueName="ContextName" DataField="ContextName" HeaderText="Name" />
                                            <telerik:GridTemplateColumn UniqueName="Filter" HeaderText="Filter (%)">
                                                <ItemTemplate>
                                                    <telerik:RadNumericTextBox ID="filterValue" runat="server" MinValue="0" MaxValue="100" Width="60px" />
                                                </ItemTemplate>
                                            </telerik:GridTemplateColumn>
                                        </Columns>
                                    </MasterTableView>
                                </telerik:RadGrid>
                            </ContentTemplate>
                        </asp:UpdatePanel>
                    </telerik:RadPageView>
                </telerik:RadMultiPage>
            </td>
        </tr>
    </table>
    <asp:UpdatePanel ID="ButtonsUpdatePanel" runat="server">
        <ContentTemplate>
            <div class="DialogButtons">
                <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
                <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="ApplyClicked" />
                <asp:Button ID="btnBackToFilter" runat="server" Text="Back to the report filter" OnClick="BackToFilter" />
                <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="GetRadWindow().Close(); return false;" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
