<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.SelectDateFilterCondition" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:TextBox ID="txtCondition" runat="server" />
            <asp:Button ID="btnClear" runat="server" Text="Clear" />
            <telerik:RadListBox ID="listBoxDateTypes" runat="server" AutoPostBack="true" />
            <telerik:RadListBox ID="listBoxOperators" runat="server" AutoPostBack="true" />
            <telerik:RadCalendar ID="calendar" runat="server" AutoPostBack="true" OnSelectionChanged="SelectedDateChange" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnCreateNewOK" runat="server" Text="OK" OnClientClick="return onConditionSelected();" />
    <asp:Button ID="btnCreateNewCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
