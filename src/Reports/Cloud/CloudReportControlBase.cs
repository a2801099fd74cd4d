/*
 * Provides the shared base for the cloud report controls. It copies a report filter's date range
 * and its project and account selections into the reports presenter that belongs to the hosting
 * page. It also turns a filter into a sorted "key=value|key=value" string for saving, and parses
 * such a string back into a NameValueCollection. SetFilter and the ReportsPresenter property both
 * reach the presenter through ParentPage, so they only work when that page is a Report.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Api.ViewPresenters;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.Presentation.model;
using IXVEVO.PC.Web.UI.UserSite.Reports;
using IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.AccountsUsage;
using IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.CreditsReports;
using IXVEVO.PC.Web.UI.UserSite.Reports.Cloud.UtilizationReports;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.Reports.Cloud
{
    public abstract class CloudReportControlBase : iPCViewControl
    {
        protected Control _hostedControl;

        /// <summary>
        /// SetFilter falls back to these bounds when the filter has no start or end date, so it
        /// always hands the presenter a concrete time frame.
        /// </summary>
        public DateTime START_TIME = new DateTime(1980, 1, 1);
        public DateTime END_TIME = new DateTime(2099, 12, 31);

        protected void SetFilter(StdReportFilter filter)
        {
            var startTime = filter.GetStartDate().HasValue ? filter.GetStartDate().Value : START_TIME;
            var endTime = filter.GetEndDate().HasValue ? filter.GetEndDate().Value : END_TIME;
            IReportsPresenter reportsPresenter = ReportsPresenter;
            reportsPresenter.StartTimeFrame = startTime;
            reportsPresenter.EndTimeFrame = endTime;
            // When "select all" is checked, the presenter gets null rather than the list of
            // selected ids; the account selection on the next line follows the same rule.
            reportsPresenter.ProjectsIds = filter.IsSelectAllProjectsChecked() ? null : filter.GetSelectedProjectIds();
            reportsPresenter.CloudAccountsIds = filter.IsSelectAllAccountsChecked() ? null : filter.GetSelectedAccountsIds();
        }
        
        /// <summary>
        /// ParentPage is cast to Report, so hosting this control in any other page type throws an
        /// InvalidCastException the first time this is read.
        /// </summary>
        protected IReportsPresenter ReportsPresenter
        {
            get { return ((Report)ParentPage).Presenter.GetReportsPresenter(); }
        }
        
        protected string SerializeFilter(StdReportFilter repFilter)
        {
            NameValueCollection col = CreateFilterCollection(repFilter);
            var keys = col.AllKeys;
            Array.Sort(keys); // normalize the order of the keys.
            // Each sorted key is replaced in place by its "key=value" pair. For example,
            // daterange=X and projects=1,2 join to "daterange=X|projects=1,2".
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = string.Format("{0}={1}", keys[i], col[keys[i]]);
            }
            return string.Join("|", keys);
        }

        protected NameValueCollection PopulateFilterFromString(string s)
        {
            NameValueCollection ret = new NameValueCollection();
            // A filter never saved (null) gives no pairs. Pairs without "=" or with an empty key are skipped; a value keeps any later "="
            // characters, and a repeated key keeps the last value.
            foreach (string pair in (s ?? "").Split('|'))
            {
                int ind = pair.IndexOf('=');
                if (ind > 0)
                {
                    ret[pair.Substring(0, ind)] = pair.Substring(ind + 1);
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Only the date range and the project selection are put in the collection, so the account
        /// selection is not part of the serialized string.
        /// </summary>
        private NameValueCollection CreateFilterCollection(StdReportFilter filter)
        {
            NameValueCollection ret = new NameValueCollection();
            ret.Add("daterange", filter.GetDateRange());

            IList<string> projects = filter.GetSelectedProjectIds();
            // A null or empty project list adds no "projects" key at all.
            if (projects != null && projects.Count > 0)
            {
                ret.Add("projects", string.Join(",", projects));
            }
            return ret;
        }
    }
}
