/*
 * Lists the projects of the current domain in two list boxes, available and selected, using the
 * comma-separated project ids passed in the SelectedList query string. MarkSelectedProjects adds a
 * "selected" column to the projects table, and two views of it, filtered on that column and sorted
 * by project name, feed the list boxes. An absent or empty list marks every project as selected.
 */
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.Services.ReportingEx;
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite {
    public partial class ProjectsSelector : PageBase
    {
        /// <summary>
        /// Comma-separated project ids from the query string, or null when none were passed.
        /// </summary>
        private string _selectedProjects = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterStylesheetLink(this, "PerformanceCenterNewStyle.css", ResolveUrl("~/General/PerformanceCenterNewStyle.css"), true);

             _selectedProjects = Context.Request.QueryString["SelectedList"];
            if (_selectedProjects == string.Empty) _selectedProjects = null;

            // Projects are fetched under an impersonation scope for the chosen domain and
            // "LAB_PROJECT", and the list boxes are bound inside it.
            using (new UserImpersonationScope(Domain, "LAB_PROJECT"))
            {
                DataTable t = ReportsRemoteProvider.GetProjects();
                MarkSelectedProjects(t, _selectedProjects);

                DataView selected = new DataView(t);
                selected.RowFilter = "selected=1";
                selected.Sort = "PROJECT";

                DataView available = new DataView(t);
                available.RowFilter = "selected=0";
                available.Sort = "PROJECT";

                lbAvailProjects.DataSource = available;
                lbAvailProjects.DataTextField = "Project";
                lbAvailProjects.DataValueField = "ProjectId";
                lbAvailProjects.DataBind();

                // Each list box gets 15 pixels per item with a floor of 200, so 20 items give 300
                // and 5 items give 200.
                int h = Convert.ToInt32(lbAvailProjects.Items.Count * 15);
                lbAvailProjects.Height = h > 200 ? h : 200;

                int h2 = Convert.ToInt32(lbAvailProjects.Items.Count * 15);
                lbSelectedProjects.Height = h2 > 200 ? h2 : 200;

                lbAvailProjects.Width = 500;
                lbSelectedProjects.Width = 500;

                lbSelectedProjects.DataSource = selected;
                lbSelectedProjects.DataTextField = "Project";
                lbSelectedProjects.DataValueField = "ProjectId";
                lbSelectedProjects.DataBind();

            }
        }

        private void MarkSelectedProjects(DataTable t, string list)
        {
            t.Columns.Add("selected", typeof(int));
            // Wrapping the list and each id in commas makes the match whole-token: "3,12" becomes
            // ",3,12,", so project 12 matches ",12," while project 1 does not, although "1" is
            // part of "12".
            if (list != null) list = "," + list + ",";

            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (list == null) // null means all are selected
                    t.Rows[i]["selected"] = 1;
                else
                    t.Rows[i]["selected"] = list.IndexOf("," + t.Rows[i]["PROJECTID"] + ",") < 0 ? 0 : 1;
            }
        }

        private string Domain
        {
            get
            {
                // With the IsMultiLabProject setting missing or not a boolean, TryParse leaves
                // false and the domain is "DEFAULT".
                if (IsMultiLabProject)
                {
                    return base.CurrentDomainName;
                }
                else
                {
                    return "DEFAULT";
                }
                 
            }
        }

        public bool IsMultiLabProject 
        {
            get 
            {
                bool value;
                Boolean.TryParse(ConfigurationManager.AppSettings["IsMultiLabProject"], out value);
                return value;
            }
        }
    }
}
