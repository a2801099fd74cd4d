<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.CreateNewReport" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="panelCreateNew" runat="server" UpdateMode="Conditional"><ContentTemplate>
        <asp:Panel ID="Panel1" runat="server">
            <asp:Label ID="lblGeneralDetailsTitle" runat="server" Text="General details" />
            <asp:Label ID="lblNameTitle" runat="server" Text="Name:" />
            <asp:Label ID="lblName" runat="server" />
            <asp:TextBox ID="txtName" runat="server" MaxLength="50" />
            <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtName" />
            <asp:Label ID="lblDescription" runat="server" Text="Description:" />
            <asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" />
            <asp:Label ID="lblContentsNLayout" runat="server" Text="Contents and layout" />
            <asp:Table ID="listTemplates" runat="server" />
            <asp:HiddenField ID="HidSelectedTemplateID" runat="server" />
            <asp:Table ID="listLayouts" runat="server" />
            <asp:Label ID="lblNameError" runat="server" Style="display:none" />
            <asp:RequiredFieldValidator ID="RFVName" runat="server" ControlToValidate="txtName" Display="Dynamic" />
        </asp:Panel>
    </ContentTemplate></asp:UpdatePanel>
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnCreate" runat="server" Text="Create" OnClick="btnCreate_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="window.parent.$scope.close({});return false;" />
</asp:Content>
