<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.AddHost" Title="Add Host" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="updatePanelHosts" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblHostName" runat="server" Text="Name:" />
            <asp:TextBox ID="txtHostName" runat="server" MaxLength="255" />
            <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender1" runat="server" TargetControlID="txtHostName" />
            <asp:Label ID="lblHostInstallation" runat="server" Text="Installation:" />
            <telerik:RadComboBox ID="radComboBoxHostInstallation" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ComboBoxHostInstallation_SelectedIndexChanged">
                <Items>
                    <telerik:RadComboBoxItem Text="Windows  Host" Value="Windows  Host" />
                    <telerik:RadComboBoxItem Text="Windows Standalone LG" Value="Windows Standalone LG" />
                    <telerik:RadComboBoxItem Text="Unix Load Generator" Value="Unix Load Generator" />
                </Items>
            </telerik:RadComboBox>
            <asp:Label ID="lblEnableSSL" runat="server" Text="Enable SSL:" />
            <telerik:RadComboBox ID="radComboBoxSSL" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="No" Value="N" />
                    <telerik:RadComboBoxItem Text="Yes" Value="Y" />
                </Items>
            </telerik:RadComboBox>
            <asp:Label ID="lblHostStatus" runat="server" Text="State:" />
            <telerik:RadComboBox ID="radComboBoxHostStatus" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="Operational" Value="Operational" />
                    <telerik:RadComboBoxItem Text="Non_Operational" Value="Non_Operational" />
                    <telerik:RadComboBoxItem Text="Unavailable" Value="Unavailable" />
                </Items>
            </telerik:RadComboBox>
            <asp:Label ID="lblHostPurpose" runat="server" Text="Purpose:" />
            <telerik:RadComboBox ID="radComboBoxHostPurpose" runat="server" CheckBoxes="true" AutoPostBack="true" OnItemChecked="ComboBoxHostPurpose_ItemChecked">
                <Items>
                    <telerik:RadComboBoxItem Text="Controller" Value="Controller" />
                    <telerik:RadComboBoxItem Text="Load Generator" Value="Load Generator" />
                    <telerik:RadComboBoxItem Text="Data Processor" Value="Data Processor" />
                </Items>
            </telerik:RadComboBox>
            <asp:Label ID="lblHostLocation" runat="server" Text="Location:" />
            <telerik:RadComboBox ID="radComboBoxHostLocation" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ComboBoxHostLocation_SelectedIndexChanged" />
            <asp:Label ID="lblHostMil" runat="server" Text="MI Listener:" />
            <telerik:RadComboBox ID="radComboBoxHostMIL" runat="server">
                <Items><telerik:RadComboBoxItem Text="None" Value="" /></Items>
            </telerik:RadComboBox>
            <asp:Label ID="lblHostAttributes" runat="server" Text="Attributes:" />
            <telerik:RadComboBox ID="radComboBoxHostAttributes" runat="server" CheckBoxes="true" />
            <asp:Label ID="lblHostPriority" runat="server" Text="Priority:" />
            <telerik:RadComboBox ID="radComboBoxHostPriority" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="1" Value="1" />
                    <telerik:RadComboBoxItem Text="5" Value="5" Selected="true" />
                    <telerik:RadComboBoxItem Text="10" Value="10" />
                </Items>
            </telerik:RadComboBox>
            <div id="msgDiv" runat="server">
                <asp:Label ID="lblMessagesTitle" runat="server" />
                <asp:Image ID="errorIcon" runat="server" ImageUrl="~/Images/blank.gif" Visible="false" />
                <asp:Label ID="lblNote" runat="server" />
            </div>
            <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
            <asp:Button ID="btnClose" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
