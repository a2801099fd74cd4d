<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.ScalingFactor" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanellist" runat="server">
        <ContentTemplate>
            <div id="divCompensateDuration" runat="server">
                <asp:Label ID="lblDurationSectionHeader" runat="server" Text="Duration" CssClass="SectionHeader" /><br />
                <asp:Label ID="lblDurationSectionNote" runat="server" Text="Items of different durations can be compared as if they lasted as long as the baseline." /><br />
                <asp:CheckBox ID="chkCompensateDuration" runat="server" AutoPostBack="true" OnCheckedChanged="CompensateDuration_CheckedChanged" />
                <asp:Label ID="lblCompensateDuration" runat="server" Text="Compensate for the duration" AssociatedControlID="chkCompensateDuration" />
            </div>
            <div id="divScalingFactor" runat="server">
                <asp:Label ID="lblScalingSectionHeader" runat="server" Text="Scaling" CssClass="SectionHeader" /><br />
                <asp:Label ID="lblScalingSectionNote" runat="server" />
                <telerik:RadGrid ID="ScalingFactorGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="ScalingFactorGrid_ItemCommand">
                    <MasterTableView>
                        <Columns>
                            <telerik:GridBoundColumn UniqueName="ID" DataField="ID" HeaderText="ID" />
                            <telerik:GridBoundColumn UniqueName="ContextName" DataField="ContextName" HeaderText="Name" />
                            <telerik:GridTemplateColumn UniqueName="Duration" HeaderText="Duration">
                                <ItemTemplate><%# SetItemDuration(Container.DataItem) %></ItemTemplate>
                            </telerik:GridTemplateColumn>
                            <telerik:GridTemplateColumn UniqueName="Scaling" HeaderText="Scaling factor">
                                <ItemTemplate>
                                    <telerik:RadNumericTextBox ID="scalingFactor" runat="server" MinValue="0" AutoPostBack="true" OnTextChanged="ScalingFactor_TextChanged" Width="60px" />
                                </ItemTemplate>
                            </telerik:GridTemplateColumn>
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
            </div>
            <div id="divFactorsSimulation" runat="server">
                <asp:Label ID="lblFactorsSimulationSectionHeader" runat="server" Text="Simulation" CssClass="SectionHeader" /><br />
                <asp:Label ID="lblFactorsSimulationSectionNote" runat="server" Text="The factors each item's measurements are multiplied by." />
                <%-- The same columns as the page adds before it renders, so that binding on load finds them. --%>
                <telerik:RadGrid ID="factorsSimulationGrid" runat="server" AutoGenerateColumns="false">
                    <MasterTableView>
                        <Columns>
                            <telerik:GridBoundColumn UniqueName="DataSetID" DataField="ID" HeaderText="ID" />
                            <telerik:GridBoundColumn UniqueName="DataSetDuration" DataField="Duration" HeaderText="Duration" />
                            <telerik:GridBoundColumn UniqueName="Hits" DataField="Hits" HeaderText="Hits" />
                            <telerik:GridBoundColumn UniqueName="TPS" DataField="TPS" HeaderText="Transactions per second" />
                            <telerik:GridBoundColumn UniqueName="ResponseTime" DataField="ResponseTime" HeaderText="Response time" />
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="ButtonsUpdatePanel" runat="server">
        <ContentTemplate>
            <div class="DialogButtons">
                <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
                <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnResotre_Click" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
