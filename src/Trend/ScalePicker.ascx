<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.ScalePicker" %>
<asp:Label ID="lblScqlPickerHeader" runat="server" Text="Scale" />
<asp:Table ID="tblScalePicker" runat="server">
    <asp:TableRow ID="trPickScale" runat="server">
        <asp:TableCell ID="tcPickScale" runat="server"><asp:Label ID="lblPickScale" runat="server" Text="Scale:" /><asp:DropDownList ID="ddlPickScale" runat="server" /></asp:TableCell>
    </asp:TableRow>
    <asp:TableRow ID="trApplyToAll" runat="server">
        <asp:TableCell ID="tcApplyToAll" runat="server"><asp:CheckBox ID="chkApplyToAll" runat="server" Text="Apply to all measurements" /></asp:TableCell>
    </asp:TableRow>
</asp:Table>
<input type="button" id="btnScalePickerOk" runat="server" value="OK" onserverclick="btnScalePickerOk_Click" />
<input type="button" id="btnScalePickerCancel" runat="server" value="Cancel" />
<asp:HiddenField ID="hidWpID1" runat="server" />
<asp:HiddenField ID="hidWpID2" runat="server" />
<asp:HiddenField ID="hidMsrIndex" runat="server" />
