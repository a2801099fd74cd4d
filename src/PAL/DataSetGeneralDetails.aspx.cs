/*
 * Shows a data set's general details and content summary as a two-column RadGrid. The grid's data
 * source is just the key list of two lazily built dictionaries, and ItemDataBound fills each row's
 * details cell by looking its key up in them. The data set id comes from the DataSetID query
 * string, or from the data set selected in the session presenter when it is missing or not
 * numeric. The content dictionary starts each category with a no-data image and upgrades it to a
 * has-data image with a label for every content item that is present and did not fail.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.PAL.PresentationModel.Model;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PAL.Views;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
    public partial class DataSetGeneralDetails : PALWithIPCPresenterUserControl
    {
        private readonly string IMG_HAS_NO_DATA = string.Format("<img src='{0}' border='0' />", ConstImages.NoData);
        private const string IMG_HAS_DATA = "<img src='/loadtest/Images/SVG/Default/default_passed.svg' border='0' />";
        /// <summary>
        /// Column positions in a bound grid row: the key text is read from ITEM_CELL and the value
        /// is written to DETAILS_CELL.
        /// </summary>
        private const int ITEM_CELL = 2;
        private const int DETAILS_CELL = 3;

        private Dictionary<string, string> _dataSetDetails;
        private Dictionary<string, string> _dataSetContentItems;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            GridViewControl.NeedDataSource += new GridNeedDataSourceEventHandler(GridViewControl_NeedDataSource);

            GridViewControl.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            GridViewControl.MasterTableView.TableLayout = GridTableLayout.Fixed;

            // Fixed at 15 rows, so the empty-row padding fills the grid up to 15 rows.
            GridViewControl.PageSize = 15;

            GridViewControl.ItemDataBound += GridViewControl_ItemDataBound;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            GridViewRebind();
        }

        protected void GridViewRebind()
        {
            GridViewControl.DataSource = GetListDataSource();
            GridViewControl.Rebind();

            TelerikExtensions.AddEmptyRows(GridViewControl, GridViewControl.PageSize);
        }

        protected void GridViewControl_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            GridViewControl.DataSource = GetListDataSource();
        }

        protected void GridViewControl_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem)
            {
                InsertDataToRow(e.Item as GridDataItem);
            }
        }

        private void InsertDataToRow(GridDataItem row)
        {
            // The untranslated key is kept for the dictionary lookups below, since only the
            // displayed text is translated.
            string rowTitle = row.Cells[ITEM_CELL].Text;

            // When Translate returns null, the raw key is shown.
            row.Cells[ITEM_CELL].Text = Translate(rowTitle) ?? rowTitle;

            // Keys not in DataSetDetails are looked up in DataSetContentItems, so each row key
            // must exist in one of the two.
            if (DataSetDetails.ContainsKey(rowTitle))
            {
                row.Cells[DETAILS_CELL].Text = DataSetDetails[rowTitle];
            }
            else
            {
                row.Cells[DETAILS_CELL].Text = DataSetContentItems[rowTitle];
            }
        }

        protected object GetListDataSource()
        {
            // Details rows come first, followed by the content rows, in each dictionary's key
            // order.
            List<string> listData = new List<string>(DataSetDetails.Keys);
            listData.AddRange(DataSetContentItems.Keys);

            return listData;
        }

        private Dictionary<string, string> DataSetDetails
        {
            get
            {
                if (_dataSetDetails == null)
                {
                    int dataSetId;
                    // TryParse leaves 0 for an empty or non-numeric query value, which selects the
                    // session fallback.
                    int.TryParse(QueryDataSetID, out dataSetId);

                    if (dataSetId == 0)
                    {
                        dataSetId = TypedSession.iPCPresenter.GetPALDataSetPresenter().SelectedDataSetId;
                    }

                    _dataSetDetails = IPCPresenter.GetPALDataSetPresenter().GetDataSetGeneralDetails(dataSetId);
                }
                return _dataSetDetails;
            }
        }

        private Dictionary<string, string> DataSetContentItems
        {
            get
            {
                if (_dataSetContentItems == null)
                {
                    _dataSetContentItems = new Dictionary<string, string>();

                    int dataSetId;

                    // As in DataSetDetails, without a query id the data set selected in session
                    // is used.
                    int.TryParse(QueryDataSetID, out dataSetId);
                    if (dataSetId == 0)
                    {
                        dataSetId = TypedSession.iPCPresenter.GetPALDataSetPresenter().SelectedDataSetId;
                    }

                    List<string> failedContentItems;
                    List<string> contentItems = IPCPresenter.GetPALDataSetPresenter().GetDataSetContentItems(dataSetId, out failedContentItems);

                    // The keys are translated category names, so they match the translated text
                    // bound into each row.
                    _dataSetContentItems.Add(Translate("Configuration"), IMG_HAS_NO_DATA);
                    _dataSetContentItems.Add(Translate("Traffic"), IMG_HAS_NO_DATA);
                    _dataSetContentItems.Add(Translate("Monitoring"), IMG_HAS_NO_DATA);

                    bool rum = false;

                    // A BSM configuration item marks the data set as RUM, which later changes the
                    // Traffic label.
                    if (contentItems.Contains("Configuration::BSM") && !failedContentItems.Contains("Configuration::BSM"))
                    {
                        _dataSetContentItems[Translate("Configuration")] = string.Format("{1} ({0})", Translate("RUMConfigurationData"), IMG_HAS_DATA);
                        rum = true;
                    }

                    // If a generic configuration is also present, it overwrites the RUM
                    // configuration label set just above.
                    if (contentItems.Contains("Configuration::Generic") && !failedContentItems.Contains("Configuration::Generic"))
                    {
                        _dataSetContentItems[Translate("Configuration")] = string.Format("{1} ({0})", Translate("ConfigurationData"), IMG_HAS_DATA);
                    }

                    if (contentItems.Contains("Traffic::BSM") && !failedContentItems.Contains("Traffic::BSM"))
                    {
                        _dataSetContentItems[Translate("Traffic")] = string.Format("{1} ({0})", Translate("TrafficData"), IMG_HAS_DATA);

                        // With RUM configuration present, the traffic entry is labelled
                        // RUMTrafficData instead of TrafficData.
                        if (rum)
                        {
                            _dataSetContentItems[Translate("Traffic")] = string.Format("{1} ({0})", Translate("RUMTrafficData"), IMG_HAS_DATA);
                        }
                    }

                    if (contentItems.Contains("Monitoring::SiteScope") && !failedContentItems.Contains("Monitoring::SiteScope"))
                    {
                        _dataSetContentItems[Translate("Monitoring")] = string.Format("{1} ({0})", Translate("MonitoringData"), IMG_HAS_DATA);
                    }
                }
                return _dataSetContentItems;
            }
        }

        protected RadGrid GridViewControl
        {
            get { return dataSetDetailsGrid; }
        }

        /// <summary>
        /// Returns the DataSetID query value, or an empty string when it is missing or empty.
        /// </summary>
        protected string QueryDataSetID
        {
            get
            {
                string dsID = Request.QueryString["DataSetID"];
                if (!string.IsNullOrEmpty(dsID))
                {
                    return dsID;
                }
                return string.Empty;
            }
        }
        protected RadGrid dataSetDetailsGrid;

    }
}
