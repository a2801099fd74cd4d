<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.SelectColumns" %>
<telerik:RadListBox ID="listAllSelectedColumns" runat="server" CheckBoxes="true" SelectionMode="Multiple" />
<asp:Button ID="btnSelectedColumns" runat="server" Text="OK" OnClick="btnSelectedColumns_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" />
