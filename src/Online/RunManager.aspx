<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.RunManager" %>
<%@ Register TagPrefix="uc" TagName="RunManagerCntrl" Src="~/Online/RunManagerCntrl.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <uc:RunManagerCntrl ID="RunManagerControl" runat="server" />
</asp:Content>
