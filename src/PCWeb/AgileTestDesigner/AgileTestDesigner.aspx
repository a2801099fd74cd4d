<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.AgileTestDesigner.AgileTestDesigner" Title="Test Designer" %>
<%@ Register TagPrefix="uc" TagName="SchedularGraph" Src="~/PCWeb/AgileTestDesigner/SchedularGraph.ascx" %>
<%@ Register TagPrefix="uc" TagName="Validation" Src="~/PCWeb/AgileTestDesigner/Validation.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:RadioButtonList ID="rblPace" runat="server" AutoPostBack="true">
        <asp:ListItem Text="Ramp up 10% every 2 minutes" Value="1" Selected="True" />
        <asp:ListItem Text="Ramp up 20% every minute" Value="2" />
        <asp:ListItem Text="Ramp up 30% every 30 seconds" Value="3" />
        <asp:ListItem Text="Start all at once" Value="4" />
    </asp:RadioButtonList>
    <asp:TextBox ID="txtDuration" runat="server" Text="30" AutoPostBack="true" /> minutes
    <uc:SchedularGraph ID="schedularGraph" runat="server" />
    <uc:Validation ID="validation" runat="server" />
</asp:Content>
