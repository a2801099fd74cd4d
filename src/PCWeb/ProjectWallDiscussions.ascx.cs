/*
 * Renders the discussions wall. It shows the three latest discussions and then either the thread
 * tree for one chosen discussion or the topic list, depending on a DiscussionId kept in ViewState.
 * Grid templates call the Set and Show helpers to turn each IGroupTrace item into display HTML or
 * text, such as like status, relative age, delete link and truncated comment. Likes are cached in
 * ViewState but cleared on every load, so each request reads them again from the notification
 * presenter.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Telerik.Web.UI;
using IXVEVO.PC.Activation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class ProjectWallDiscussions : iPCViewControl
    {
        protected System.Web.UI.WebControls.Label lblLatestDiscussionsTitle;
        protected Telerik.Web.UI.RadGrid listLatestDiscussions;
        protected System.Web.UI.HtmlControls.HtmlGenericControl paneWhatsOnYourMind;
        protected System.Web.UI.WebControls.Label lblWhatsOnYourMindTitle;
        protected System.Web.UI.WebControls.TextBox txtNotification;
        protected AjaxControlToolkit.TextBoxWatermarkExtender TBWE2;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected Telerik.Web.UI.RadGrid listWhatsOnYourMind;
        protected System.Web.UI.HtmlControls.HtmlGenericControl paneDiscussionTree;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Button btnViewComments;
        protected Telerik.Web.UI.RadTreeList RadTreeList1;
        protected System.Web.UI.WebControls.Label lblGroupsAndForumsTitle;
        protected GroupsAndForums GroupsAndForums;

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Clearing the cache here makes the first later read of NotificationsLikes fetch
            // current likes from the presenter.
            NotificationsLikes = null;
            // The handler is attached on every load because event subscriptions do not persist
            // across postbacks.
            RadTreeList1.ItemCreated += RadTreeList1_ItemCreated;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            listLatestDiscussions.DataSource = Presenter.GetLastDiscussions(3);
            listLatestDiscussions.DataBind();

            paneDiscussionTree.Visible = false;
            paneWhatsOnYourMind.Visible = false;
            // DiscussionId is 0 when unset or unparseable, and then the topic list is shown
            // instead of a thread tree.
            if (DiscussionId > 0)
            {
                RadTreeList1.DataSource = Presenter.GetLastWeekDiscussions(DiscussionId);
                RadTreeList1.DataBind();

                paneDiscussionTree.Visible = true;
            }
            else
            {
                listWhatsOnYourMind.DataSource = Presenter.GetDiscussionTopics();
                listWhatsOnYourMind.DataBind();

                paneWhatsOnYourMind.Visible = true;
            }
        }

        const string NotificationsLikesKey = "NOTIFICATIONS_LIKES";
        private IDictionary<int, List<string>> NotificationsLikes
        {
            get
            {
                // On a miss, the presenter's result is stored through the setter and then read
                // back from ViewState.
                if (ViewState[NotificationsLikesKey] == null)
                {
                    NotificationsLikes = Presenter.GetDiscussionLikes();
                }
                return ViewState[NotificationsLikesKey] as IDictionary<int, List<string>>;
            }
            set
            {
                ViewState[NotificationsLikesKey] = value;
            }
        }

        protected string SetNotificationLike(object groupTraceObj)
        {
            IGroupTrace gt = groupTraceObj as IGroupTrace;

            if (gt != null)
            {
                if (NotificationsLikes.ContainsKey(gt.Id))
                {
                    List<string> likes = NotificationsLikes[gt.Id];
                    // For example, likes of me, ann and bob, where "me" is the current user, give
                    // the translated "You and X like" text filled with "ann, bob". Likes of only
                    // "me" give the translated "You like" text.
                    if (likes.Contains(IPC.CurrentUserName) && likes.Count > 1)
                    {
                        StringBuilder othersLikes = new StringBuilder();
                        foreach (string like in likes)
                        {
                            if (like != IPC.CurrentUserName)
                            {
                                // A comma is added only once the builder already holds a name, so
                                // no separator leads the list.
                                if (othersLikes.ToString() != string.Empty)
                                {
                                    othersLikes.Append(", ");
                                }
                                othersLikes.Append(like);
                            }
                            
                        }

                        return string.Format("<span font='color:gray'>{0}</span>", string.Format(Translate("You_and_X_like"), othersLikes));
                    }
                    else
                    {
                        if (likes.Contains(IPC.CurrentUserName))
                        {
                            return string.Format("<span font='color:gray'>{0}</span>", Translate("You_like"));
                        }
                    }

                }

                // Reached when the item has no likes or the current user is not among them. It
                // offers a Like link that calls AddLikeComment with the item id.
                return string.Format("<span font='color:gray'> <img src='images/like.png'> <a href='#' onclick='AddLikeComment({1});'>{0}</a></span>", Translate("Like"), gt.Id);
                

            }

            return string.Empty;
        }

        protected string SetNotificationDelete(object groupTraceObj)
        {
            IGroupTrace gt = groupTraceObj as IGroupTrace;

            if (gt != null)
            {
                return string.Format("<span font='color:gray'> <a href='#' onclick='DeleteNotification({1});'>{0}</a></span>", Translate("Delete"), gt.Id);
            }

            return string.Empty;
        }

        protected string SetNotificationDate(object groupTraceObj)
        {
            IGroupTrace gt = groupTraceObj as IGroupTrace;

            if (gt != null)
            {
                DateTime now = DateTime.Now;
                // A missing LastModified counts as now, which shows as 0 minutes ago.
                DateTime lastModified = gt.LastModified.HasValue ? gt.LastModified.Value : DateTime.Now;

                // Only past or present times are formatted. A future LastModified gives an empty
                // string.
                if (DateTime.Compare(now, lastModified) >= 0)
                {
                    TimeSpan result = now.Subtract(lastModified);

                    var days = result.Days;
                    var hours = result.Hours;
                    var minutes = result.Minutes;

                    string res;

                    // Only the largest nonzero unit is shown. For example, 1 day 5 hours gives "1"
                    // with the singular day text, 3 hours 20 minutes gives "3" with the hours
                    // text, and 45 minutes gives "45" with the minutes text.
                    if (days > 0)
                    {
                        if (days == 1)
                        {
                            res = string.Format("<span font='color:gray'> {0} {1} </span>", days, Translate("Day_Ago"));
                        }
                        else
                        {
                            res = string.Format("<span font='color:gray'> {0} {1} </span>", days, Translate("Days_Ago"));
                        }
                    }
                    else if (hours > 0)
                    {
                        res = string.Format("<span font='color:gray'> {0} {1} </span>", hours, Translate("Hours_Ago"));
                    }
                    else
                    {
                        res = string.Format("<span font='color:gray'> {0} {1} </span>", minutes, Translate("Minutes_Ago"));
                    }

                    return res;

                }
            }

            return string.Empty;
        }

        protected void RadTreeList1_ItemCreated(object sender, TreeListItemCreatedEventArgs e)
        {
            if (e.Item is TreeListHeaderItem)
            {
                // Hides the header row of the thread tree.
                e.Item.Visible = false;
            }
        }

        protected string SetProfileIcon(object dataItem)
        {
            return "<img src='Images/profile.jpg' width='60px' />";
        }

        protected string ShowNumberOfComments(object dataItem)
        {
            IGroupTrace iTM = dataItem as IGroupTrace;
            int numberOfComments = 0;
            // The count is 1 for any IGroupTrace item and 0 otherwise.
            if (iTM != null)
            {
                numberOfComments++;
            }

            return string.Format("{0} Comments", numberOfComments);
        }

        protected string ShowTopic(object dataItem)
        {
            IGroupTrace iTM = dataItem as IGroupTrace;
            if (iTM != null)
            {
                return iTM.Topic;
            }

            return string.Empty;
        }

        protected string ShowComment(object dataItem)
        {
            IGroupTrace iTM = dataItem as IGroupTrace;
            if (iTM != null)
            {
                string retVal = iTM.Name;

                // For example, a 130-character name becomes its first 100 characters followed by
                // "...".
                if (retVal.Length > 100)
                {
                    retVal = retVal.Substring(0, 100) + "...";
                }
                
                if (iTM.ParentID != null)
                {
                    IGroupTrace parentDiscussion;
                    // If the parent is not in last week's discussions, parentDiscussion stays null
                    // and no topic is appended.
                    Presenter.GetLastWeekDiscussions().TryGetValue(((int)iTM.ParentID), out parentDiscussion);

                    if (parentDiscussion != null)
                    {
                        retVal = retVal + " (" + parentDiscussion.Topic + ")";
                    }
                }

                return retVal;
            }

            return string.Empty;
        }
        #endregion

        private TextBox NotificationTextBox
        {
            get
            {
                return txtNotification;
            }
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            string notification = NotificationTextBox.Text;

            // Empty input is ignored. On success the presenter refreshes and the box is cleared
            // for the next entry.
            if (!string.IsNullOrEmpty(notification))
            {
                Presenter.AddNotification(notification, IPC.CurrentUserName);
                Presenter.Refresh();
                NotificationTextBox.Text = string.Empty;
            }
        }

        protected void btnSetDiscussion_Click(object sender, EventArgs e)
        {
            int discussionId;
            // The id comes from the clicked control's DiscussionId attribute. A missing or
            // non-numeric value becomes 0, which switches back to the topic list.
            int.TryParse(((WebControl)sender).Attributes["DiscussionId"], out discussionId);

            DiscussionId = discussionId;
        }

        protected int DiscussionId
        {
            get
            {
                int discussionId = 0;
                if (ViewState["DiscussionId"] != null)
                {
                    // The stored value is parsed from its string form, so any value that does not
                    // parse reads as 0.
                    int.TryParse(ViewState["DiscussionId"].ToString(), out discussionId);
                }

                return discussionId;
            }
            set
            {
                ViewState["DiscussionId"] = value;
            }
        }

        public INotificationPresenter Presenter
        {
            get
            {
                // Fetched from IPC on each access and not cached on this control.
                return IPC.Presenter.GetNotificationPresenter();
            }
        }

    }
}
