namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments
{
    public partial class AttachmentsPage
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Workload.WorkloadToolbarTop WorkloadToolBar1;

        protected global::IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments.Attachments Attachments;

        protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
    }
}
