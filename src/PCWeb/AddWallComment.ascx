<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.AddWallComment" %>
<div id="AddWallCommentPanel">
    <asp:Label ID="Title" runat="server" Text="Add a comment" />
    <asp:TextBox ID="txtComment" runat="server" TextMode="MultiLine" />
    <ajaxToolkit:TextBoxWatermarkExtender ID="TBWE3" runat="server" TargetControlID="txtComment" WatermarkText="Write a comment..." />
    <asp:Button ID="btnAddComment" runat="server" Text="Comment" OnClick="btnAddComment_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="document.getElementById('AddWallCommentPanel').style.display='none';return false;" />
    <asp:HiddenField ID="hidActiveId" runat="server" />
    <asp:Button ID="btnLike" runat="server" Text="Like" OnClick="btnLike_Click" style="display:none" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" style="display:none" />
</div>
<script type="text/javascript">
    // The wall's links act on a post through this form: its hidden field names the post.
    function SetWallActiveId(id) { document.getElementById('<%= hidActiveId.ClientID %>').value = id; }
    function AddWallComment(id) { SetWallActiveId(id); document.getElementById('AddWallCommentPanel').style.display = ''; document.getElementById('<%= txtComment.ClientID %>').focus(); }
    function AddLikeComment(id) { SetWallActiveId(id); document.getElementById('<%= btnLike.ClientID %>').click(); }
    function DeleteNotification(id) { SetWallActiveId(id); document.getElementById('<%= btnDelete.ClientID %>').click(); }
</script>
