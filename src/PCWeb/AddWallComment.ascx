<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.AddWallComment" %>
<asp:Label ID="Title" runat="server" Text="Comment" />
<asp:TextBox ID="txtComment" runat="server" TextMode="MultiLine" />
<ajaxToolkit:TextBoxWatermarkExtender ID="TBWE3" runat="server" TargetControlID="txtComment" WatermarkText="Write a comment..." />
<asp:Button ID="btnAddComment" runat="server" Text="Comment" OnClick="btnAddComment_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" />
<asp:HiddenField ID="hidActiveId" runat="server" />
<asp:Button ID="btnLike" runat="server" Text="Like" OnClick="btnLike_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
