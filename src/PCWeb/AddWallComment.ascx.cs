/*
 * Lets a user comment on, like or delete a wall notification, sending each action to the
 * notification presenter and refreshing the presenter afterwards. Every action reads the target
 * notification's id through ParentID, which takes it from a hidden field.
 */
using System;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class AddWallComment : iPCViewControl
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AddWallComment));

        protected Label Title;
        protected TextBox txtComment;
        protected AjaxControlToolkit.TextBoxWatermarkExtender TBWE3;
        protected Button btnAddComment;
        protected Button btnCancel;
        protected HiddenField hidActiveId;
        protected Button btnLike;
        protected Button btnDelete;
            
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnAddComment_Click(object sender, EventArgs e)
        {
            AddNotificationComment();
        }

        private void AddNotificationComment()
        { 
            _logger.Entry("AddNotificationComment");
            string comment = txtComment.Text;
            if(!string.IsNullOrEmpty(comment))
            {    
                // The current user and the parent id from the hidden field go with the text. Text
                // that is only whitespace is not empty, so it is posted.
                Presenter.AddNotificationComment(comment, IPC.CurrentUserName, ParentID);
                Presenter.Refresh();
                txtComment.Text = string.Empty;
            }
            _logger.Exit("AddNotificationComment");
        }

        public INotificationPresenter Presenter
        {
            get
            {
                // Fetched from IPC on every access rather than kept in the control.
                return IPC.Presenter.GetNotificationPresenter();
            }
        }
        
        private int ParentID
        {
            get
            {
                string parentId = hidActiveId.Value;
                // If there is no id, the error is logged and 0 is returned, so the action goes to
                // parent 0. A non-numeric value makes int.Parse throw instead.
                if(String.IsNullOrEmpty(parentId))
                {
                    _logger.Error("parentID is null or empty");
                    return 0;
                }
                return int.Parse(parentId);

            }
        }

        protected void btnLike_Click(object sender, EventArgs e)
        {
            Presenter.AddNotificationLike(IPC.CurrentUserName, ParentID);
            Presenter.Refresh();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Presenter.DeleteNotification(ParentID);
            Presenter.Refresh();
        }
    }
}
