<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Common.ColorPicker" %>
<asp:HiddenField ID="hidColorPickerSelectedMsrId" runat="server" />
<asp:HiddenField ID="hidColorPickerSelectedColor" runat="server" />
<asp:Button ID="btnColorPickerOk" runat="server" Text="OK" OnClick="btnColorPickerOk_Click" />
<asp:Button ID="btnColorPickerCancel" runat="server" Text="Cancel" OnClientClick="return false;" />
