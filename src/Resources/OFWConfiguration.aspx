<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Resources.OFWConfiguration" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <div id="MainDiv" runat="server">
        <asp:Label ID="Label2" runat="server" Text="Over-firewall settings" />
        <asp:Label ID="lblSubHeader" runat="server" />
        <asp:Label ID="Label3" runat="server" Text="Connection timeout" AssociatedControlID="txtConnectionTimeout" />
        <asp:TextBox ID="txtConnectionTimeout" runat="server" />
        <ajaxToolkit:FilteredTextBoxExtender ID="FilteredConnectionTimeout" runat="server" TargetControlID="txtConnectionTimeout" />
        <asp:RegularExpressionValidator ID="ConnectionTimeoutValidator" runat="server" ControlToValidate="txtConnectionTimeout" ValidationExpression="\d+" ErrorMessage="The connection timeout must be a number." EnableClientScript="false" />
        <asp:RequiredFieldValidator ID="ConnectionTimeoutValidatorRequiredValidator" runat="server" ControlToValidate="txtConnectionTimeout" ErrorMessage="The connection timeout is required." EnableClientScript="false" />
        <asp:CustomValidator ID="ConnectionTimeoutCustomValidator" runat="server" ControlToValidate="txtConnectionTimeout" OnServerValidate="ConnectionTimeoutCustomValidator_ServerValidate" ErrorMessage="The connection timeout must be at least 1." EnableClientScript="false" />
        <asp:Label ID="Label10" runat="server" Text="MI Listener user" AssociatedControlID="txtMILUsername" />
        <asp:TextBox ID="txtMILUsername" runat="server" />
        <asp:Label ID="Label14" runat="server" Text="MI Listener password" AssociatedControlID="txtMILPassword" />
        <asp:TextBox ID="txtMILPassword" runat="server" TextMode="Password" />
        <asp:Label ID="Label4" runat="server" Text="Connection type" />
        <asp:RadioButtonList ID="rdoConnectionType" runat="server">
            <asp:ListItem Value="0" Text="Direct" />
            <asp:ListItem Value="1" Text="Proxy" />
        </asp:RadioButtonList>
        <asp:Label ID="Label5" runat="server" Text="Proxy name" AssociatedControlID="txtProxyName" />
        <asp:TextBox ID="txtProxyName" runat="server" />
        <ajaxToolkit:FilteredTextBoxExtender ID="FilteredProxyName" runat="server" TargetControlID="txtProxyName" />
        <asp:Label ID="Label6" runat="server" Text="Proxy port" AssociatedControlID="txtProxyPort" />
        <asp:TextBox ID="txtProxyPort" runat="server" />
        <ajaxToolkit:FilteredTextBoxExtender ID="FilteredProxyPort" runat="server" TargetControlID="txtProxyPort" />
        <asp:RegularExpressionValidator ID="ProxyPortValidator" runat="server" ControlToValidate="txtProxyPort" ValidationExpression="\d+" ErrorMessage="The proxy port must be a number." EnableClientScript="false" />
        <asp:Label ID="Label7" runat="server" Text="Proxy user" AssociatedControlID="txtProxyUsername" />
        <asp:TextBox ID="txtProxyUsername" runat="server" />
        <asp:Label ID="Label8" runat="server" Text="Proxy password" AssociatedControlID="txtProxypassword" />
        <asp:TextBox ID="txtProxypassword" runat="server" TextMode="Password" />
        <asp:Label ID="Label9" runat="server" Text="Proxy domain" AssociatedControlID="txtProxyDomain" />
        <asp:TextBox ID="txtProxyDomain" runat="server" />
        <asp:CheckBox ID="chkUseSecureConn" runat="server" Text="Use secure connection" />
        <asp:Label ID="Label11" runat="server" Text="Check server certificate" AssociatedControlID="ddlCheckServerCertificate" />
        <asp:DropDownList ID="ddlCheckServerCertificate" runat="server">
            <asp:ListItem Value="0" Text="None" />
            <asp:ListItem Value="1" Text="Check" />
        </asp:DropDownList>
        <asp:Label ID="Label12" runat="server" Text="Private key password" AssociatedControlID="txtPrivateKeyPassword" />
        <asp:TextBox ID="txtPrivateKeyPassword" runat="server" TextMode="Password" />
        <asp:Label ID="Label13" runat="server" Text="Use client certificate" />
        <asp:CheckBox ID="chkUseClientCertificate" runat="server" />
        <asp:CustomValidator ID="CanUpdateLGValidator" runat="server" OnServerValidate="CanUpdateLGValidator_ServerValidate" EnableClientScript="false" />
        <asp:UpdatePanel ID="UpdateTaskPanel" runat="server">
            <ContentTemplate>
                <site:AuthorizationButton ID="btnSaveOFWSetting" runat="server" Text="Save" OnClick="btnSaveOFWSetting_Click" />
                <asp:Button ID="btnHelp" runat="server" Text="Help" OnClientClick="return false;" />
                <asp:Label ID="lblMessage" runat="server" />
                <div id="OFWLoadingIcon" runat="server"><asp:Label ID="lblProgress" runat="server" /></div>
                <asp:ValidationSummary ID="ValidationSummary" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </div>
    <asp:UpdatePanel ID="TimerUpdatePanel" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Timer ID="UpdateTaskTimer" runat="server" Interval="1000" Enabled="false" OnTick="UpdateTaskTimer_Tick" />
            <asp:HiddenField ID="TaskID" runat="server" />
            <asp:HiddenField ID="ShowLoadingFrm" runat="server" />
            <asp:HiddenField ID="CurrentMILPassword" runat="server" />
            <asp:HiddenField ID="CurrentProxyPassword" runat="server" />
            <asp:HiddenField ID="CurrentPrivateKeyPassword" runat="server" />
            <asp:Table ID="ServerErrorPage" runat="server" BorderWidth="1">
                <asp:TableRow>
                    <asp:TableCell><asp:Image ID="imgError" runat="server" /></asp:TableCell>
                    <asp:TableCell><asp:Label ID="lblErrorTitle" runat="server" /><br /><asp:Label ID="lblError" runat="server" /></asp:TableCell>
                </asp:TableRow>
            </asp:Table>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
