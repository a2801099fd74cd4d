<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.AddAutHost" Title="Add AUT Host" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updatePanelHosts" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblHostName" runat="server" Text="Host:" />
            <asp:TextBox ID="txtHostName" runat="server" MaxLength="255" />
            <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender1" runat="server" TargetControlID="txtHostName" />
            <asp:Label ID="lblLogicalName" runat="server" Text="Logical name:" />
            <asp:TextBox ID="txtLogicalName" runat="server" MaxLength="255" />
            <asp:Label ID="lblPlatform" runat="server" Text="Platform:" />
            <telerik:RadComboBox ID="radComboBoxPlatform" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ComboBoxPlatform_SelectedIndexChanged">
                <Items>
                    <telerik:RadComboBoxItem Text="Windows" Value="WINDOWS" />
                    <telerik:RadComboBoxItem Text="UNIX" Value="UNIX" />
                </Items>
            </telerik:RadComboBox>
            <asp:Label ID="lblProtocol" runat="server" Text="Protocol:" />
            <telerik:RadComboBox ID="radComboBoxProtocol" runat="server" />
            <div id="divUnix" runat="server">
                <asp:Label ID="lblOsType" runat="server" Text="OS type:" />
                <telerik:RadComboBox ID="radComboBoxOsType" runat="server" />
                <asp:Label ID="lblUnixPrompt" runat="server" Text="Prompt:" />
                <asp:TextBox ID="txtUnixPrompt" runat="server" />
            </div>
            <asp:Label ID="lblUser" runat="server" Text="User:" />
            <asp:TextBox ID="txtUser" runat="server" />
            <asp:Label ID="lblPassword" runat="server" Text="Password:" />
            <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
            <asp:Label ID="lblMessagesTitle" runat="server" />
            <asp:Label ID="lblNote" runat="server" />
            <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
            <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
            <asp:Button ID="btnClose" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
