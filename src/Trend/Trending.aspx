<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.Trending" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:ObjectDataSource ID="os" runat="server" TypeName="IXVEVO.PC.Web.UI.UserSite.Trend.Trending" SelectMethod="GetTrendReportData" />
    <asp:Label ID="lblTrendingTitle" runat="server" Text="Trend reports" />
    <asp:UpdatePanel ID="UpdatePaneToolBar" runat="server" UpdateMode="Conditional"><ContentTemplate>
        <wc:AuthorizationlmageButton ID="imgNew" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="New" Entity="TrendReport" Permissions="Create" OnClick="CreateNew_Click" />
        <wc:AuthorizationlmageButton ID="imgSaveAs" runat="server" AlternateText="Save as" Entity="TrendReport" Permissions="Create" />
        <wc:AuthorizationlmageButton ID="imgDelete" runat="server" AlternateText="Delete" Entity="TrendReport" Permissions="Delete" OnClick="btnDeleteReport_Click" />
        <asp:ImageButton ID="imgRefresh" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Refresh" OnClick="btnRefresh_Click" />
        <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Refresh list" OnClick="btnRefresh_Click" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelGrid" runat="server" UpdateMode="Conditional"><ContentTemplate>
        <wc:FilteredGridView ID="gridview" runat="server" DataSourceID="os" AutoGenerateColumns="false" AllowSorting="true" AllowPaging="true" PageSize="20" DataKeyNames="ID">
            <Columns>
                <asp:BoundField DataField="Name" HeaderText="Name" SortExpression="Name" />
                <asp:BoundField DataField="Description" HeaderText="Description" />
                <asp:BoundField DataField="LastModified" HeaderText="Last modified" SortExpression="LastModified" />
                <asp:TemplateField HeaderText="ID"><ItemTemplate><asp:Label ID="ID" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
            </Columns>
        </wc:FilteredGridView>
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelTrendInfo" runat="server" UpdateMode="Conditional"><ContentTemplate>
        <asp:Label ID="lblTrendReportInformationTitle" runat="server" Text="Trend report information" />
        <asp:Label ID="lblTrendName" runat="server" Text="Name:" />
        <asp:TextBox ID="txtName" runat="server" MaxLength="50" />
        <asp:RequiredFieldValidator ID="VRFName" runat="server" ControlToValidate="txtName" Display="Dynamic" ErrorMessage="Enter a name" />
        <asp:RegularExpressionValidator ID="VRFName2" runat="server" ControlToValidate="txtName" Display="Dynamic" ValidationExpression="[^&lt;&gt;]*" ErrorMessage="The name is not valid" />
        <asp:Label ID="lblTextDescription" runat="server" Text="Description:" />
        <asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" />
        <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtName" />
        <ajaxToolkit:FilteredTextBoxExtender ID="filterDescription" runat="server" TargetControlID="txtDescription" />
        <asp:Label ID="lblDateCreatedTitle" runat="server" Text="Created:" />
        <asp:Label ID="lblDateCreated" runat="server" />
        <asp:Label ID="lblDateModifiedTitle" runat="server" Text="Modified:" />
        <asp:Label ID="lblDateModified" runat="server" />
        <asp:Label ID="lblLastModifiedByTitle" runat="server" Text="Modified by:" />
        <asp:Label ID="lblLastModifiedBy" runat="server" />
        <asp:Label ID="lblNumberOfTrendedRunsTitle" runat="server" Text="Trended runs:" />
        <asp:Label ID="lblNumberOfTrendedRuns" runat="server" />
        <asp:Button ID="btnSaveChanges" runat="server" Text="Save" OnClick="btnSaveEdit_Click" />
        <asp:Button ID="btnResetChanges" runat="server" Text="Restore" CausesValidation="false" OnClick="btnRestore_Click" />
        <asp:ValidationSummary ID="VSSaveEditUser" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:HiddenField ID="HidIsChangeWasMade" runat="server" />
    <asp:HiddenField ID="HidClientWidth" runat="server" Value="1000" />
    <asp:HiddenField ID="HidClientHeigth" runat="server" Value="700" />
</asp:Content>
