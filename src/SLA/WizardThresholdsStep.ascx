<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.SLA.WizardThresholdsStep" %>
<h3><asp:Label ID="Title" runat="server" Text="Thresholds" /></h3>
<asp:Label ID="lblThresholdInfo" runat="server" />
<p><asp:Label ID="SelectedMsr" runat="server" /></p>
<table>
    <tr id="SimpleThresholdRow" runat="server">
        <td><asp:Label ID="lblThreshold" runat="server" Text="Threshold:" /> <asp:TextBox ID="txtThreshold" runat="server" /></td>
    </tr>
    <tr id="ComplexLoadThresholdRow" runat="server">
        <td>
            <table>
                <tr id="rowApplyAll" runat="server" visible="false">
                    <td><asp:Label ID="ApplyAllCell" runat="server" Text="Apply to all:" /></td>
                    <td><asp:Label ID="lblLessThanApplyAll" runat="server" /> <asp:TextBox ID="txtLessThanApplyAll" runat="server" /></td>
                    <td id="cellApplyAllBetween1Title" runat="server" visible="false"><asp:Label ID="lblBetween1ApplyAll" runat="server" /></td>
                    <td id="cellApplyAllBetween1" runat="server" visible="false"><asp:TextBox ID="txtBetween1ApplyAll" runat="server" /></td>
                    <td id="cellApplyAllBetween2Title" runat="server" visible="false"><asp:Label ID="lblBetween2ApplyAll" runat="server" /></td>
                    <td id="cellApplyAllBetween2" runat="server" visible="false"><asp:TextBox ID="txtBetween2ApplyAll" runat="server" /></td>
                    <td id="cellApplyAllBetween3Title" runat="server" visible="false"><asp:Label ID="lblBetween3ApplyAll" runat="server" /></td>
                    <td id="cellApplyAllBetween3" runat="server" visible="false"><asp:TextBox ID="txtBetween3ApplyAll" runat="server" /></td>
                    <td><asp:Label ID="lblGreaterThanOrEqualApplyAll" runat="server" /> <asp:TextBox ID="txtGreaterThanOrEqualApplyAll" runat="server" /></td>
                    <td><asp:Button ID="btnApplyAll" runat="server" Text="Apply" OnClick="ApplyToAllTransactions" /></td>
                </tr>
            </table>
            <telerik:RadGrid ID="listComplexLoad" runat="server" AutoGenerateColumns="false" Visible="false">
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="Transaction" DataField="Transaction" HeaderText="Transaction" />
                        <telerik:GridTemplateColumn UniqueName="LessThan">
                            <ItemTemplate><asp:TextBox ID="txtLessThan" runat="server" Text='<%# Eval("LessThan") %>' Transaction='<%# Eval("Transaction") %>' LoadCriteriaSection="LessThan" OnTextChanged="LoadCriteriaValueChanged" /></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="Between1" Visible="false">
                            <ItemTemplate><asp:TextBox ID="txtBetween1" runat="server" Text='<%# Eval("Between1") %>' Transaction='<%# Eval("Transaction") %>' LoadCriteriaSection="Between1" OnTextChanged="LoadCriteriaValueChanged" /></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="Between2" Visible="false">
                            <ItemTemplate><asp:TextBox ID="txtBetween2" runat="server" Text='<%# Eval("Between2") %>' Transaction='<%# Eval("Transaction") %>' LoadCriteriaSection="Between2" OnTextChanged="LoadCriteriaValueChanged" /></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="Between3" Visible="false">
                            <ItemTemplate><asp:TextBox ID="txtBetween3" runat="server" Text='<%# Eval("Between3") %>' Transaction='<%# Eval("Transaction") %>' LoadCriteriaSection="Between3" OnTextChanged="LoadCriteriaValueChanged" /></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="GreaterThanOrEqual">
                            <ItemTemplate><asp:TextBox ID="txtGreaterThanOrEqual" runat="server" Text='<%# Eval("GreaterThanOrEqual") %>' Transaction='<%# Eval("Transaction") %>' LoadCriteriaSection="GreaterThanEqual" OnTextChanged="LoadCriteriaValueChanged" /></ItemTemplate>
                        </telerik:GridTemplateColumn>
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:HiddenField ID="hidLoadCriteriaValues" runat="server" />
        </td>
    </tr>
    <tr id="PercentileThresholdRow" runat="server" visible="false">
        <td>
            <asp:Label ID="lblPercentile" runat="server" Text="Percentile:" /> <asp:TextBox ID="txtPercentile" runat="server" />
            <asp:Label ID="lblApplytoAll" runat="server" Text="Apply to all:" /> <asp:TextBox ID="txtPercentileAll" runat="server" />
            <asp:Button ID="btnAll" runat="server" Text="Apply" OnClick="ApplayAll_Click" />
            <telerik:RadGrid ID="listPercentile" runat="server" AutoGenerateColumns="false" Visible="false">
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="Transaction" DataField="Transaction" HeaderText="Transaction" />
                        <telerik:GridBoundColumn UniqueName="Threshold" DataField="Value" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </td>
    </tr>
</table>
<telerik:RadInputManager ID="RadInputManager1" runat="server">
    <telerik:NumericTextBoxSetting />
</telerik:RadInputManager>
