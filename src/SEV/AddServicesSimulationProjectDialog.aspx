<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.SEV.AddServicesSimulationProjectDialog" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <h3>Add Services Simulation Project</h3>
    <asp:UpdatePanel ID="addProjectUpdatePanel" runat="server">
        <Triggers><asp:PostBackTrigger ControlID="btnOk" /></Triggers>
        <ContentTemplate>
            <p>
                <asp:RadioButton ID="FromFile" runat="server" GroupName="AddFrom" Checked="true" Text="From a project file" AutoPostBack="true" OnCheckedChanged="RadioButton_AddServicesOptionClicked" />
                <telerik:RadAsyncUpload ID="RadUpload1" runat="server" />
                <asp:Label ID="lblZipNote" runat="server" Text="A zip of the services-simulation project." />
            </p>
            <p>
                <asp:RadioButton ID="FromServer" runat="server" GroupName="AddFrom" Text="From a virtualization server" AutoPostBack="true" OnCheckedChanged="RadioButton_AddServicesOptionClicked" />
                <asp:Label ID="Label1" runat="server" Text="Server URL:" />
                <asp:TextBox ID="ServerUrl" runat="server" Enabled="false" />
            </p>
            <p>
                User: <asp:TextBox ID="Username" runat="server" />
                Password: <asp:TextBox ID="Password" runat="server" />
                <asp:Button ID="PasswordRetrive" runat="server" Text="Use password" OnClick="OnPasswordRetrive" />
                <asp:Button ID="CancelPasswordRetrive" runat="server" Text="Cancel" OnClick="OnCancelPasswordRetrive" />
            </p>
            <asp:Label ID="lblMessagesTitle" runat="server" Text="Messages:" />
            <asp:Label ID="lblMessages" runat="server" />
            <div>
                <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
                <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="OnOkClick" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
</asp:Content>
