<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.DiagnosticsSAPConfigWindow" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelDiagnosticsConfig" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblServerNameConfigurationTitle" runat="server" />
            <asp:Label ID="lblConfigurationTitle" runat="server" Text="Configuration" />
            <asp:Label ID="lblMediatorTitle" runat="server" Text="Mediator" />
            <asp:Label ID="lblMediatorNameTitle" runat="server" Text="Mediator name:" />
            <asp:DropDownList ID="ddlMediatorList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMediatorList_SelectedIndexChanged" />
            <asp:Button ID="btnTestMediator" runat="server" Text="Test" CausesValidation="false" OnClick="btnTestMediator_Click" />
            <asp:Label ID="lblTestMediatorMes" runat="server" />
            <asp:Label ID="lblServerPropertiesTitle" runat="server" Text="Server properties" />
            <asp:Label ID="lblServerHostName" runat="server" Text="Host name:" />
            <asp:TextBox ID="txtServerHostName" runat="server" />
            <asp:RequiredFieldValidator ID="RFVtxtServerHostName0" runat="server" ControlToValidate="txtServerHostName" Text="*" />
            <asp:Label ID="lblSystemRouterString" runat="server" Text="Router string:" />
            <asp:TextBox ID="txtSystemRouterString" runat="server" />
            <asp:Label ID="lblUserName" runat="server" Text="User name:" />
            <asp:TextBox ID="txtUserName" runat="server" />
            <asp:Label ID="lblSystemNum" runat="server" Text="System number:" />
            <asp:TextBox ID="txtSystemNum" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredSystemNumValidator" runat="server" ControlToValidate="txtSystemNum" Text="*" />
            <asp:RegularExpressionValidator ID="systemNumValidator" runat="server" ControlToValidate="txtSystemNum" ValidationExpression="\d+" Text="*" />
            <ajaxToolkit:FilteredTextBoxExtender ID="ftbeSystemNum" runat="server" TargetControlID="txtSystemNum" FilterType="Numbers" />
            <asp:Label ID="lblUserPassword" runat="server" Text="Password:" />
            <asp:TextBox ID="txtUserPassword" runat="server" />
            <asp:Label ID="lblClientNum" runat="server" Text="Client number:" />
            <asp:TextBox ID="txtClientNum" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredClientNumValidator" runat="server" ControlToValidate="txtClientNum" Text="*" />
            <asp:RegularExpressionValidator ID="clientNumValidator0" runat="server" ControlToValidate="txtClientNum" ValidationExpression="\d+" Text="*" />
            <ajaxToolkit:FilteredTextBoxExtender ID="ftbeClientNum" runat="server" TargetControlID="txtClientNum" FilterType="Numbers" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnValidate" runat="server" Text="Validate" style="display:none" />
    <asp:Button ID="btnOK" runat="server" Text="OK" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="self.close();return false;" />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
</asp:Content>
