<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.SelectColumns" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelSelectColumns" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="Label1" runat="server" Text="General details" />
            <asp:Label ID="lblGeneralAvailableTitle" runat="server" Text="Available" /><asp:ListBox ID="lbGeneralAvailable" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="list_SelectedIndexChanged" />
            <asp:ImageButton ID="imgGeneralRight" runat="server" AlternateText="Show" OnClick="imgGeneralRight_Click" />
            <asp:ImageButton ID="imgGeneralLeft" runat="server" AlternateText="Hide" OnClick="imgGeneralLeft_Click" />
            <asp:Label ID="lblGeneralVisibleTitle" runat="server" Text="Visible" /><asp:ListBox ID="lbGeneralVisible" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="list_SelectedIndexChanged" />
            <asp:Label ID="lblWorkLoad" runat="server" Text="Workload characteristics" />
            <asp:Label ID="lblAvailableWorkLoadTitle" runat="server" Text="Available" /><asp:ListBox ID="lbWorkLoadAvailable" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="list_SelectedIndexChanged" />
            <asp:ImageButton ID="imgWorkLoadRight" runat="server" AlternateText="Show" OnClick="imgWorkLoadRight_Click" />
            <asp:ImageButton ID="imgWorkLoadLeft" runat="server" AlternateText="Hide" OnClick="imgWorkLoadLeft_Click" />
            <asp:Label ID="lblVisibleWorkLoadTitle" runat="server" Text="Visible" /><asp:ListBox ID="lbWorkLoadVisible" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="list_SelectedIndexChanged" />
            <asp:Label ID="lblPerformance" runat="server" Text="Performance overview" />
            <asp:Label ID="lblAvailablePerformanceTitle" runat="server" Text="Available" /><asp:ListBox ID="lbPerformanceAvailable" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="list_SelectedIndexChanged" />
            <asp:ImageButton ID="imgPerformanceRight" runat="server" AlternateText="Show" OnClick="imgPerformanceRight_Click" />
            <asp:ImageButton ID="imgPerformanceLeft" runat="server" AlternateText="Hide" OnClick="imgPerformanceLeft_Click" />
            <asp:Label ID="lblVisiblePerformanceTitle" runat="server" Text="Visible" /><asp:ListBox ID="lbPerformanceVisible" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="list_SelectedIndexChanged" />
            <asp:HiddenField ID="HidIsChangeWasMade" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
