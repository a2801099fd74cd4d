using IXVEVO.PC.Web.UI.Common;
using IXVEVO.PC.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls
{
    public partial class ControllerSelectionControl
    {
        protected global::System.Web.UI.WebControls.Label lblSelectController;

        protected global::System.Web.UI.WebControls.RadioButton rdBtnVirtual;

        protected global::System.Web.UI.WebControls.RadioButton rdBtnActual;

        protected global::System.Web.UI.WebControls.Panel panelDisabledActualHosts;

        protected global::Telerik.Web.UI.RadGrid grdActualHosts;

        protected global::System.Web.UI.WebControls.Label grpAssociationLabel;

        protected global::System.Web.UI.WebControls.Button btnOk;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected HelpButton btnHelp;
    }
}
