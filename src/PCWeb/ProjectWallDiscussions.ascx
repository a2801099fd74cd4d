<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectWallDiscussions" %>
<%@ Register TagPrefix="uc" TagName="GroupsAndForums" Src="~/PCWeb/GroupsAndForums.ascx" %>
<asp:Label ID="lblLatestDiscussionsTitle" runat="server" Text="Latest discussions" />
<telerik:RadGrid ID="listLatestDiscussions" runat="server" AutoGenerateColumns="false">
    <MasterTableView DataKeyNames="Id" ShowHeader="false">
        <Columns>
            <telerik:GridTemplateColumn UniqueName="Latest"><ItemTemplate><span class="latestDiscussion"><%# HttpUtility.HtmlEncode(ShowTopic(Container.DataItem)) %></span><%# SetNotificationDate(Container.DataItem) %></ItemTemplate></telerik:GridTemplateColumn>
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
<div id="paneWhatsOnYourMind" runat="server">
    <asp:Label ID="lblWhatsOnYourMindTitle" runat="server" Text="What's on your mind?" />
    <asp:TextBox ID="txtNotification" runat="server" TextMode="MultiLine" />
    <ajaxToolkit:TextBoxWatermarkExtender ID="TBWE2" runat="server" TargetControlID="txtNotification" WatermarkText="Write something..." />
    <asp:Button ID="btnAdd" runat="server" Text="Share" OnClick="btnAdd_Click" />
    <telerik:RadGrid ID="listWhatsOnYourMind" runat="server" AutoGenerateColumns="false">
        <MasterTableView DataKeyNames="Id" ShowHeader="false">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="Topic"><ItemTemplate>
                    <%# SetProfileIcon(Container.DataItem) %>
                    <span class="discussion"><%# HttpUtility.HtmlEncode(ShowComment(Container.DataItem)) %></span>
                    <%# SetNotificationDate(Container.DataItem) %> <%# SetNotificationLike(Container.DataItem) %> <%# SetNotificationDelete(Container.DataItem) %>
                    <asp:LinkButton ID="btnSetDiscussion" runat="server" DiscussionId='<%# Eval("Id") %>' OnClick="btnSetDiscussion_Click" Text='<%# ShowNumberOfComments(Container.DataItem) %>' />
                </ItemTemplate></telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
</div>
<div id="paneDiscussionTree" runat="server">
    <asp:Label ID="Label1" runat="server" Text="Discussion" />
    <asp:Button ID="btnViewComments" runat="server" Text="All discussions" OnClick="btnSetDiscussion_Click" />
    <telerik:RadTreeList ID="RadTreeList1" runat="server" DataKeyNames="Id" ParentDataKeyNames="ParentID">
        <Columns>
            <telerik:TreeListTemplateColumn><ItemTemplate>
                <span class="owner"><%# HttpUtility.HtmlEncode(Eval("Owner")) %></span>:
                <span class="comment"><%# HttpUtility.HtmlEncode(Eval("Name")) %></span>
                <%# SetNotificationDate(Container.DataItem) %> <%# SetNotificationLike(Container.DataItem) %> <%# SetNotificationDelete(Container.DataItem) %>
                <a href="#" onclick="AddWallComment(<%# Eval("Id") %>);return false;">Comment</a>
            </ItemTemplate></telerik:TreeListTemplateColumn>
        </Columns>
    </telerik:RadTreeList>
</div>
<asp:Label ID="lblGroupsAndForumsTitle" runat="server" Text="Groups and forums" />
<uc:GroupsAndForums ID="GroupsAndForums" runat="server" />
