<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.MeasurementsConfiguration" %>
<%@ Register TagPrefix="uc" TagName="EditGroupRules" Src="~/Trend/EditGroupRules.ascx" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:ObjectDataSource ID="os" runat="server" TypeName="IXVEVO.PC.Web.UI.UserSite.Trend.MeasurementsConfiguration" SelectMethod="GetMeasurementsGroup">
        <SelectParameters>
            <asp:ControlParameter Name="groupID" ControlID="SelectedMeasurementGroupID" PropertyName="Value" />
            <asp:ControlParameter Name="webPartID" ControlID="CurWebPartID" PropertyName="Value" />
            <asp:ControlParameter Name="reportID" ControlID="CurReportID" PropertyName="Value" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:HiddenField ID="EmptyControl" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="MPEEditRules" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelEditRules" />
    <asp:Panel ID="PanelEditRules" runat="server" Style="display:none">
        <asp:UpdatePanel ID="UpdatePanelGroupRules" runat="server" UpdateMode="Conditional">
            <ContentTemplate><uc:EditGroupRules ID="EditGroupRulesControl" runat="server" /></ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
    <asp:Label ID="lblTrendDataTypes" runat="server" Text="Trend data types" />
    <asp:Panel ID="PanelGroups" runat="server">
        <asp:TreeView ID="treeMeasurementGroups" runat="server" OnSelectedNodeChanged="nodeMeasurementsGroup_Select" />
    </asp:Panel>
    <asp:Label ID="lblMeasurementPanel" runat="server" />
    <asp:UpdatePanel ID="updatePanel1" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:UpdatePanel ID="updatePanelMeasurement" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <wc:FilteredGridView ID="gridview" runat="server" DataSourceID="os" AutoGenerateColumns="false">
                        <Columns>
                            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="MeasurementSelected" runat="server" msrKey='<%# Eval("MeasurementID") %>' OnCheckedChanged="GridView_CheckBoxCheckedChanged" /><asp:Label ID="IsSelected" runat="server" Text='<%# Eval("IsSelected") %>' /></ItemTemplate></asp:TemplateField>
                            <asp:TemplateField><ItemTemplate><asp:Image ID="imgRule" runat="server" ImageUrl="~/Images/blank.gif" /><asp:Label ID="MeasurementHasRule" runat="server" Text='<%# Eval("IsByRule") %>' /></ItemTemplate></asp:TemplateField>
                            <asp:BoundField DataField="MeasurementDisplayName" HeaderText="Measurement" />
                        </Columns>
                    </wc:FilteredGridView>
                    <asp:Image ID="ImgLinkRules" runat="server" ImageUrl="~/Images/blank.gif" />
                    <asp:LinkButton ID="linkGroupRules" runat="server" OnClientClick="ShowGroupRulesDlg();return false;" />
                    <asp:ListBox ID="listFunctionsList" runat="server" SelectionMode="Multiple" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btn_OK" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btn_Cancel" />
    <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btn_Apply" />
    <asp:HiddenField ID="IsMeasurementGroupsTreeEmpty" runat="server" />
    <asp:HiddenField ID="CurWebPartID" runat="server" />
    <asp:HiddenField ID="CurReportID" runat="server" />
    <asp:HiddenField ID="SelectedMeasurementGroupID" runat="server" />
    <asp:HiddenField ID="SelectedMeasurementGroupName" runat="server" />
    <asp:HiddenField ID="SelectedMeasurementGroupLongName" runat="server" />
    <asp:HiddenField ID="AllGroupMeasurementIDs" runat="server" />
    <asp:HiddenField ID="Last_SelectedMeasurementIDs" runat="server" />
    <asp:HiddenField ID="Current_SelectedMeasurementIDs" runat="server" />
    <asp:HiddenField ID="Current_NewSelectedMeasurementIDs" runat="server" />
    <asp:HiddenField ID="Current_NewDeselectedMeasurementIDs" runat="server" />
    <asp:HiddenField ID="Current_SelectAll" runat="server" />
    <asp:HiddenField ID="Last_SelectAll" runat="server" />
    <asp:HiddenField ID="AreTransactionsOptionsSupported" runat="server" />
    <asp:HiddenField ID="Last_SelectedStatisticalFunctions" runat="server" />
    <asp:HiddenField ID="Current_SelectedStatisticalFunctions" runat="server" />
    <asp:HiddenField ID="Last_GroupHasRules" runat="server" />
    <asp:HiddenField ID="Current_GroupHasRules" runat="server" />
    <asp:HiddenField ID="Last_GroupRules" runat="server" />
    <asp:HiddenField ID="Current_GroupRules" runat="server" />
    <asp:HiddenField ID="AreStatisticalFunctionsSelectionChanged" runat="server" />
    <asp:HiddenField ID="AreNewMeasurementsAdded" runat="server" />
    <asp:HiddenField ID="AreMeasurementsRemoved" runat="server" />
    <asp:HiddenField ID="AreGroupRulesChanged" runat="server" />
    <asp:HiddenField ID="ChangeWasMade" runat="server" />
</asp:Content>
