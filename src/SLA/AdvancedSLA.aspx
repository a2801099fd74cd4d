<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.SLA.AdvancedSLA" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <h3><asp:Label ID="DialogTitle" runat="server" Text="Tracking Period" /></h3>
    <asp:UpdatePanel ID="UpdatePaneToolBar" runat="server">
        <ContentTemplate>
            <p>
                <asp:RadioButton ID="rbInternally" runat="server" GroupName="TrackingPeriod" AutoPostBack="true" />
                <asp:Label ID="lblInternally" runat="server" Text="Internally calculated tracking period" />
            </p>
            <p>
                <asp:RadioButton ID="rbAtLeast" runat="server" GroupName="TrackingPeriod" AutoPostBack="true" />
                <asp:Label ID="lblAtLeast" runat="server" Text="Tracking period of at least" />
                <asp:TextBox ID="txtAtLeastSecondsValue" runat="server" Columns="5" />
                <asp:Label ID="rbAtLeastSecondsTitle" runat="server" Text="seconds" />
                <asp:RequiredFieldValidator ID="VRFTrackingperiod" runat="server" ControlToValidate="txtAtLeastSecondsValue" Text="*" EnableClientScript="false" />
            </p>
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.close();return false;" />
    <telerik:RadInputManager ID="RadInputManager1" runat="server" />
</asp:Content>
