<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.UpdateWebPageContainer" %>
<asp:Label ID="lblName" runat="server" Text="Name" /><asp:TextBox ID="txtName" runat="server" />
<asp:Label ID="lblUrl" runat="server" Text="URL" /><asp:TextBox ID="txtUrl" runat="server" />
<asp:Button ID="btnUpdateWebPageContainer" runat="server" Text="OK" OnClick="btnUpdateWebPageContainer_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" />
