<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectCollaboration" %>
<asp:ObjectDataSource ID="os" runat="server" SelectMethod="GetProjectDocs" TypeName="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectCollaboration" />
<asp:ImageButton ID="btnAddNewProjectItemMPE" runat="server" AlternateText="Add item" />
<telerik:RadRotator ID="RadRotator1" runat="server"><ItemTemplate><%# ProjectItemData(Eval("Name"), Eval("Description")) %></ItemTemplate></telerik:RadRotator>
<asp:Panel ID="PanelAddNewProjectItem" runat="server">
    <asp:UpdatePanel ID="updatePanelController" runat="server"><ContentTemplate>
        <asp:Label ID="lblSelectController" runat="server" />
        <asp:Image ID="imgName" runat="server" /><asp:Label ID="lblName" runat="server" Text="Name" /><asp:TextBox ID="txtName" runat="server" />
        <asp:Image ID="imgURL" runat="server" /><asp:Label ID="lblURL" runat="server" Text="URL" /><asp:TextBox ID="txtURL" runat="server" />
        <asp:Image ID="imgDescription" runat="server" /><asp:Label ID="lblDescription" runat="server" Text="Description" /><telerik:RadEditor ID="RadEditorDescription" runat="server" />
        <asp:Button ID="btnOk" runat="server" Text="OK" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" />
        <asp:Button ID="btnHelp" runat="server" Text="Help" />
    </ContentTemplate></asp:UpdatePanel>
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="MPEAddNewProject" runat="server" TargetControlID="btnAddNewProjectItemMPE" PopupControlID="PanelAddNewProjectItem" />
