<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.CreateNewReport" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="panelCreateNew" runat="server">
        <ContentTemplate>
            <asp:Panel ID="Panel1" runat="server">
                <asp:Label ID="lblGeneralDetailsTitle" runat="server" Text="General details" />
                <asp:Label ID="lblNameTitle" runat="server" Text="Name:" />
                <asp:TextBox ID="txtReportName" runat="server" MaxLength="255" />
                <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtReportName" />
                <asp:Label ID="lblDescription" runat="server" Text="Description:" />
                <asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" />
                <asp:Label ID="lblApplication" runat="server" Text="Application:" />
                <telerik:RadComboBox ID="RadComboBoxApplication" runat="server" EnableLoadOnDemand="true" OnItemsRequested="RadComboBoxApplication_ItemsRequested" />
                <asp:Label ID="GeneralContent" runat="server" Text="Layout" />
                <asp:Table ID="listTemplates" runat="server" />
                <asp:HiddenField ID="HidSelectedTemplateID" runat="server" Value="-1" />
                <asp:Table ID="listLayouts" runat="server" />
                <asp:Label ID="lblNameError" runat="server" Style="display:none" />
                <asp:RequiredFieldValidator ID="RFVName" runat="server" ControlToValidate="txtReportName" Display="Dynamic" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnCreate" runat="server" Text="Create" OnClick="btnCreate_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
