<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.AddTabControl" %>
<asp:Label ID="lblAddTabTitle" runat="server" Text="Add tab" />
<asp:Label ID="lblTab" runat="server" Text="Tab name:" />
<asp:TextBox ID="txtTabName" runat="server" MaxLength="50" />
<ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtTabName" />
<asp:RequiredFieldValidator ID="RFVName" runat="server" ControlToValidate="txtTabName" ValidationGroup="AddTab" Display="Dynamic" ErrorMessage="Enter a tab name" />
<asp:Button ID="btnOK" runat="server" Text="OK" ValidationGroup="AddTab" OnClick="btnOK_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" />
