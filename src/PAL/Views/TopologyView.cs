/*
 * Lists the load tests in the current report together with their item names. On load it groups the
 * report's LoadTest items by test ID and binds the resulting dictionary to the topologies
 * repeater. Presenters and the web part are reached through the parent PAL page, which must be a
 * Default page. The web part and its active-tab flag are cached per control.
 */
namespace IXVEVO.PC.Web.UI.UserSite.PAL.Views
{
    using IXVEVO.PC.PAL.Model;
    using IXVEVO.PC.PAL.PresentationModel;
    using IXVEVO.PC.PAL.PresentationModel.Layout;
    using IXVEVO.PC.PAL.PresentationModel.Model;
    using IXVEVO.PC.PAL.PresentationModel.PresenterApi;
    using IXVEVO.PC.PAL.PresentationModel.PresenterImpl;
    using IXVEVO.PC.PAL.PresentationModel.View;
    using IXVEVO.PC.Web.UI.UserSite.Properties;
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class TopologyView : PALUserControl
    {
        #region Fields
        private BasePALItem _currentWebPart = null;
        private bool? _isWebPartInActiveTab = null;

        protected Repeater topologiesRepeater;
        protected Label noTopology;

        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            // The empty-state label is made visible before any data check.
            this.noTopology.Visible = true;
            if (this.IsWebPartInActiveTab && Presenter.ReportData.Count > 0)
            {

                // Example: items A and B from test 5 and C from test 7 give {5: [A, B], 7: [C]}.
                // Each key appears once because GroupBy yields unique keys, so ToDictionary meets
                // no duplicates.
                this.topologiesRepeater.DataSource = Presenter.ReportData.Where(r => r.ContextType == DataType.LoadTest).GroupBy(r => r.ContextFromTest.LoadTestID, r => r.ContextName).ToDictionary(a => a.Key, b => b.ToArray());
                this.topologiesRepeater.DataBind();

            }
        }

        #region Properties
        protected IReportsPresenter ReportsPresenter
        {
            get
            {
                return this.MyPAL.Presenter.GetReportsPresenter();
            }
        }

        protected IDataSetsPresenter Presenter
        {
            get
            {
                return this.MyPAL.Presenter.GetDataSetsPresenter();
            }
        }

        /// <summary>
        /// Get current WebPart data
        /// </summary>
        protected BasePALItem CurrentWebPart
        {
            get
            {
                if (this._currentWebPart == null)
                {
                    this._currentWebPart = this.MyPAL.LoadWebPart(this.ID);
                }

                return this._currentWebPart;
            }
        }

        /// <summary>
        /// Get parent PAL instance
        /// </summary>
        protected Default MyPAL
        {
            get
            {
                // The members above rely on the PAL being a Default page; otherwise this is null.
                return this.PAL as Default;
            }
        }

        /// <summary>
        /// Gets a value indicating whether wepart in active tab.
        /// </summary>
        protected bool IsWebPartInActiveTab
        {
            get
            {
                // Asked of the PAL page once, then cached for the control's lifetime.
                if (!this._isWebPartInActiveTab.HasValue)
                {
                    this._isWebPartInActiveTab = this.MyPAL.IsWebPartInActiveTab(this.CurrentWebPart.WebPartID);
                }

                return this._isWebPartInActiveTab.Value;
            }
        }
        #endregion

        protected void topologiesRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {

        }
    }
}
