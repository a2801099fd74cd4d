<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments.AddUrlAttachment" Title="Add URL Attachment" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblName" runat="server" Text="Name:" />
    <asp:TextBox ID="txtName" runat="server" MaxLength="100" />
    <ajaxToolkit:FilteredTextBoxExtender ID="txtNameExtender" runat="server" TargetControlID="txtName" />
    <asp:RequiredFieldValidator ID="txtNameRequiredValidator" runat="server" ControlToValidate="txtName" Display="Dynamic" />
    <asp:Label ID="lblUrl" runat="server" Text="URL:" />
    <asp:TextBox ID="txtURL" runat="server" />
    <asp:RequiredFieldValidator ID="txtURLRequiredValidator" runat="server" ControlToValidate="txtURL" Display="Dynamic" />
    <asp:Label ID="lblDescription" runat="server" Text="Description:" />
    <input type="text" id="txtDescription" runat="server" />
    <asp:Label ID="lblMessages" runat="server" />
    <img id="imgError" runat="server" alt="" src="~/Images/blank.gif" style="display:none" />
    <asp:Label ID="lblErrorMessage" runat="server" />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
</asp:Content>
