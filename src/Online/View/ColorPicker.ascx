<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.Online.ColorPicker" %>
<input type="button" id="btnShowColorPickerModalPopup" runat="server" value="Color..." />
<ajaxToolkit:ModalPopupExtender ID="popextColorPicker" runat="server" TargetControlID="btnShowColorPickerModalPopup" PopupControlID="pnlColorPicker" />
<asp:Panel ID="pnlColorPicker" runat="server">
    <asp:HiddenField ID="hidColorPickerSelectedMsrId" runat="server" />
    <asp:HiddenField ID="hidColorPickerSelectedColor" runat="server" />
    <asp:Button ID="btnColorPickerOk" runat="server" Text="OK" OnClick="btnColorPickerOk_Click" />
    <input type="button" id="btnColorPickerCancel" runat="server" value="Cancel" />
</asp:Panel>
