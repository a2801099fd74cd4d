/*
 * User control that shows a description string: the value set on Description before load is copied
 * into its label when the control loads.
 */
using System;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest {
    public partial class MonitorDescriptionInfo : System.Web.UI.UserControl {
        private string _description;

        protected void Page_Load(object sender, EventArgs e) {
            this.descriptionLabel.Text = Description;
        }

        public string Description {
            get {
                return _description;
            }
            set {
                _description = value;
            }
        }

    }
}
