<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectCollaboration" %>
<asp:ObjectDataSource ID="os" runat="server" TypeName="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectCollaboration" SelectMethod="GetProjectDocs" />
<asp:ImageButton ID="btnAddNewProjectItemMPE" runat="server" AlternateText="Add a collaboration item" ImageUrl="~/Images/blank.gif" OnClientClick="return false;" />
<telerik:RadRotator ID="RadRotator1" runat="server" DataSourceID="os">
    <ItemTemplate><span class="projectItem"><%# HttpUtility.HtmlEncode(ProjectItemData(Eval("Name"), Eval("Description"))) %></span></ItemTemplate>
</telerik:RadRotator>
<div id="AddNewProjectItemDisableDiv"></div>
<asp:Panel ID="PanelAddNewProjectItem" runat="server">
    <asp:UpdatePanel ID="updatePanelController" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblSelectController" runat="server" Text="New collaboration item" />
            <asp:Image ID="imgName" runat="server" ImageUrl="~/Images/blank.gif" /><asp:Label ID="lblName" runat="server" Text="Name" /><asp:TextBox ID="txtName" runat="server" />
            <asp:Image ID="imgURL" runat="server" ImageUrl="~/Images/blank.gif" /><asp:Label ID="lblURL" runat="server" Text="URL" /><asp:TextBox ID="txtURL" runat="server" />
            <asp:Image ID="imgDescription" runat="server" ImageUrl="~/Images/blank.gif" /><asp:Label ID="lblDescription" runat="server" Text="Description" />
            <telerik:RadEditor ID="RadEditorDescription" runat="server" />
            <asp:Button ID="btnOk" runat="server" Text="OK" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" />
            <asp:Button ID="btnHelp" runat="server" Text="Help" OnClientClick="return false;" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="MPEAddNewProject" runat="server" TargetControlID="btnAddNewProjectItemMPE" PopupControlID="PanelAddNewProjectItem" />
<script type="text/javascript">
    // Shows or hides the form's cover while the new item is posted.
    function ShowMPEDialog(show, id) { var div = document.getElementById(id); if (div) div.style.display = show ? '' : 'none'; }
</script>
