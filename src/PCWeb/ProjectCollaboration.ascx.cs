/*
 * Lets a user enter a name and a rich-text description in a popup and stores them as a new
 * collaboration through the business-layer registry. Page_Load sets up the editor and buttons, the
 * OK click builds and saves the item, and the page can also fetch all stored items and format a
 * name with an optional description.
 */
using System;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Collaborations;
using IXVEVO.PC.Web.UI.UserSite.Images;
using Telerik.Web.UI;
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class ProjectCollaboration : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            RadEditorDescription.ToolsFile = "BasicTools.xml";
            // The handler is attached on every request, before postback events are raised, so the
            // OK click reaches btnOk_Click.
            btnOk.Click += btnOk_Click;
            btnOk.OnClientClick = "ShowMPEDialog(false,'AddNewProjectItemDisableDiv')";
            // Returning false after closing the dialog stops the Cancel button from posting back.
            btnCancel.OnClientClick = "ShowMPEDialog(false,'AddNewProjectItemDisableDiv');return false;";
       }
        protected void btnOk_Click(object sender, EventArgs e)
        {
            CreateCollaboration();
        }
        public System.Collections.Generic.ICollection<ICollaboration> GetProjectDocs()
        {
            return BLRegistry.Resolve<ICollaborationBL>().GetAll();
        }
        private void CreateCollaboration()
        {
            var newCollaboration = BLRegistry.Resolve<ICollaboration>();
            newCollaboration.Description = RadEditorDescription.Content;
            newCollaboration.Name = txtName.Text;
            newCollaboration.Type = "text";
            BLRegistry.Resolve<ICollaborationBL>().Create(newCollaboration); 
        }
        protected string ProjectItemData(object data, object description)
        {
            if (description != null)
            {
                // For example, ("Notes", "Draft") gives "Notes - Draft"; a null description gives
                // just "Notes".
                return (string.Format("{0} - {1}", data, description));
            }
            else
            {
                return (data.ToString());
            }
        }
    }
}
