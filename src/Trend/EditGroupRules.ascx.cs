using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Trending.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
    /// <summary>
    /// Mngment of Edit of group reles
    /// </summary>
    public partial class EditGroupRules : TrendingUserControlBase
    {
        /// <summary>
        /// A reference to the log object.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(EditGroupRules));

        /// <summary>
        /// Page load method.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            PageHeaderManager.RegisterJavascriptInclude(Page, "TrendGeneral.js", ResolveUrl("~/Trend/TrendGeneral.js"));
            PageHeaderManager.RegisterJavascriptInclude(Page, "EditGroupRules.aspx.js", ResolveUrl("~/Trend/EditGroupRules.ascx.js"));

            txtNewRule.Attributes["onpaste"] = "return false;";
        }

        /// <summary>
        /// Load Groups rules (on opening).
        /// </summary>
        private void LoadGroupRules()
        {
            // Hid_GroupRules holds the rules joined by ';'. An empty value still gives one empty
            // item, and a rule can never contain ';' without being split.
            string[] rules = Hid_GroupRules.Value.Split(new char[] { ';' });
            foreach (string rule in rules)
            {
                lstGroupRules.Items.Add(rule);
            }
        }

        /// <summary>
        /// On Add rule
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An EventArgs that contains the event data</param>
        protected void ValidateRule(object sender, EventArgs e)
        {
            // The rule is only checked on the server. Adding it to the list is left to the client
            // script AddRule.
            try
            {
                // try to build the regular expression
                new Regex(txtNewRule.Text.Replace("**", "*").Replace("*", ".<").Replace("<", "*"));
                // A fresh Guid key makes each postback's script register instead of being dropped
                // as a duplicate. PopulateGroupRules runs first in both branches.
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "PopulateGroupRules();AddRule();", true);
            }
            catch (Exception)
            {
                // The resource text goes inside a single-quoted JavaScript string with no
                // encoding, so it must not contain a quote.
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), string.Format("PopulateGroupRules();alert('{0}');", GetLocalResourceObject("NotValidRegularExpression").ToString()), true);
            }
        }

    }
}
