<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.SelectColumns" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelSelectColumns" runat="server">
        <ContentTemplate>
            <table>
                <tr>
                    <td>
                        <asp:Label ID="lblTitleAvailableColumns" runat="server" Text="Available columns" /><br />
                        <telerik:RadListBox ID="listAvailableColumns" runat="server" Height="300px" Width="200px" SelectionMode="Multiple"
                            AllowTransfer="true" TransferToID="listSelectedColumns" OnTransferred="RadListBoxSelected_OnTransferred" OnSelectedIndexChanged="list_SelectedIndexChanged" />
                    </td>
                    <td>
                        <asp:Label ID="lblTitleSelectedColumns" runat="server" Text="Selected columns" /><br />
                        <telerik:RadListBox ID="listSelectedColumns" runat="server" Height="300px" Width="200px" SelectionMode="Multiple" OnSelectedIndexChanged="list_SelectedIndexChanged" />
                    </td>
                </tr>
            </table>
            <asp:HiddenField ID="HidIsChangeWasMade" runat="server" Value="0" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <div class="DialogButtons">
        <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
        <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close(); return false;" />
    </div>
</asp:Content>
