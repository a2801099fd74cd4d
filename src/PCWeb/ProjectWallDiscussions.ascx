<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectWallDiscussions" %>
<%@ Register TagPrefix="uc" TagName="GroupsAndForums" Src="~/PCWeb/GroupsAndForums.ascx" %>
<asp:Label ID="lblLatestDiscussionsTitle" runat="server" Text="Latest discussions" />
<telerik:RadGrid ID="listLatestDiscussions" runat="server" AutoGenerateColumns="false">
    <MasterTableView><Columns>
        <telerik:GridTemplateColumn UniqueName="Topic" HeaderText="Topic"><ItemTemplate><%# ShowTopic(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridTemplateColumn UniqueName="Date" HeaderText="Date"><ItemTemplate><%# SetNotificationDate(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
    </Columns></MasterTableView>
</telerik:RadGrid>
<div id="paneWhatsOnYourMind" runat="server">
    <asp:Label ID="lblWhatsOnYourMindTitle" runat="server" Text="What's on your mind?" />
    <asp:TextBox ID="txtNotification" runat="server" TextMode="MultiLine" />
    <ajaxToolkit:TextBoxWatermarkExtender ID="TBWE2" runat="server" TargetControlID="txtNotification" WatermarkText="Write something..." />
    <asp:Button ID="btnAdd" runat="server" Text="Post" OnClick="btnAdd_Click" />
    <telerik:RadGrid ID="listWhatsOnYourMind" runat="server" AutoGenerateColumns="false">
        <MasterTableView DataKeyNames="Id"><Columns>
            <telerik:GridTemplateColumn UniqueName="Profile"><ItemTemplate><%# SetProfileIcon(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
            <telerik:GridTemplateColumn UniqueName="Post" HeaderText="Post"><ItemTemplate><span class="post"><%# ShowComment(Container.DataItem) %></span> <%# SetNotificationDate(Container.DataItem) %> <%# SetNotificationLike(Container.DataItem) %> <%# SetNotificationDelete(Container.DataItem) %> <%# ShowNumberOfComments(Container.DataItem) %>
                <asp:Button ID="btnOpenDiscussion" runat="server" Text="Open" OnClick="btnSetDiscussion_Click" DiscussionId='<%# Eval("Id") %>' /></ItemTemplate></telerik:GridTemplateColumn>
        </Columns></MasterTableView>
    </telerik:RadGrid>
</div>
<div id="paneDiscussionTree" runat="server">
    <asp:Label ID="Label1" runat="server" Text="Discussion" />
    <asp:Button ID="btnViewComments" runat="server" Text="Back to topics" OnClick="btnSetDiscussion_Click" />
    <telerik:RadTreeList ID="RadTreeList1" runat="server">
        <HeaderTemplate>Comments</HeaderTemplate>
        <ItemTemplate><span class="comment"><%# ShowComment(Container.DataItem) %></span> <%# SetNotificationLike(Container.DataItem) %></ItemTemplate>
    </telerik:RadTreeList>
</div>
<asp:Label ID="lblGroupsAndForumsTitle" runat="server" Text="Groups and forums" />
<uc:GroupsAndForums ID="GroupsAndForums" runat="server" />
