<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.RSS" %>
<asp:Label ID="lblFilter" runat="server" />
<telerik:RadRotator ID="RadRotator1" runat="server">
    <ItemTemplate><a href="<%# HttpUtility.HtmlAttributeEncode((string)Eval("Link")) %>" target="_blank" class="rssTitle"><%# HttpUtility.HtmlEncode(Eval("Title")) %></a> <span class="rssDescription"><%# HttpUtility.HtmlEncode(Eval("Description")) %></span></ItemTemplate>
</telerik:RadRotator>
<script type="text/javascript">
    // Asks for the tag of the active RSS view, keeps it (page method UpdateRSSTag) and refreshes the view.
    function ShowUpdateSelectTag() {
        var tag = prompt('Tag', '');
        if (!tag) return;
        var xhr = new XMLHttpRequest();
        xhr.open('POST', '/loadtest/PCWeb/Default.aspx/UpdateRSSTag');
        xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
        xhr.onload = function () { RefreshActiveView(); };
        xhr.send(JSON.stringify({ tag: tag }));
    }
</script>
