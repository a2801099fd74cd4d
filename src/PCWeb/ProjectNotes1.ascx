<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectNotes1" %>
<asp:UpdatePanel ID="toolbarPanel" runat="server">
    <ContentTemplate>
        <telerik:RadToolBar ID="loadTestToolbar" runat="server" OnButtonClick="loadTestToolbar_ButtonClick">
            <Items>
                <telerik:RadToolBarButton ID="toolEditorActionBtn" Text="Edit / Save" />
            </Items>
        </telerik:RadToolBar>
        <telerik:RadEditor ID="RadEditor1" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
