<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Actions" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="actionsPanel" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Table ID="tblStatus" runat="server">
                <asp:TableRow>
                    <asp:TableCell><asp:Image ID="imgStatus" runat="server" Visible="false" /></asp:TableCell>
                    <asp:TableCell><asp:Label ID="lblStatus" runat="server" /></asp:TableCell>
                </asp:TableRow>
            </asp:Table>
            <site:AuthorizationButton ID="btnCheckout" runat="server" Text="Check Out" Entity="Test" Permissions="Update" OnClientClick="Actions_CheckOut();return false;" />
            <site:AuthorizationButton ID="btnCheckin" runat="server" Text="Check In" Entity="Test" Permissions="Update" OnClientClick="Actions_CheckIn();return false;" />
            <site:AuthorizationButton ID="btnUndoCheckout" runat="server" Text="Undo Check Out" Entity="Test" Permissions="Update" OnClick="btnUndoCheckOut_Click" />
            <site:AuthorizationButton ID="btnSaveAndRun" runat="server" Text="Save and Run" Entity="Test" Permissions="Update" OnClick="SaveAndRunLoadTest_Click" />
            <site:AuthorizationButton ID="btnSave" runat="server" Text="Save" Entity="Test" Permissions="Update" OnClick="SaveLoadTest_Click" />
            <asp:Button ID="btnClose" runat="server" Text="Close" />
            <asp:HiddenField ID="hidDoSave" runat="server" />
            <asp:HiddenField ID="hidIsChangeWasMade" runat="server" />
            <asp:HiddenField ID="hidSchedulerSavedSuccessfully" runat="server" />
            <asp:HiddenField ID="hidLoadtestExist" runat="server" />
            <asp:HiddenField ID="hidLoadtestId" runat="server" />
            <asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" style="display:none" />
            <asp:Button ID="SaveLT" runat="server" Text="Save" OnClick="SaveLoadTest_Click" style="display:none" />
            <asp:Button ID="SaveAndRunLT" runat="server" Text="Save and Run" OnClick="SaveAndRunLoadTest_Click" style="display:none" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
