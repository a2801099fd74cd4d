using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using IXVEVO.PC.WebUI.UserSite;
using IXVEVO.PC.Web.UI.UserSite.MonitorProfiles;
using Telerik.Web.UI;
using System.Web.UI.WebControls;
using TelerikSkinManager = IXVEVO.PC.Web.UI.TelerikSkinManagerUtility;
using IXVEVO.LT.Utilities;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Utilities.Measure;
using IXVEVO.PC.Utilities;
using IXVEVO.PC.MonitorProfileManager.Monitors;
using System.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    /// <summary>
    /// SingleInstanceMonitorCounters.
    /// </summary>
    public class SingleInstanceMonitorCountersControl : MonitorCountersGridControl
    {
        #region StructAvailableCountersGridRecord

        /// <summary>
        /// 
        /// </summary>
        protected struct AvailableCountersGridRecord
        {
            /// <summary>
            /// 
            /// </summary>
            public string ID
            {
                get;
                set;
            }

            /// <summary>
            /// 
            /// </summary>
            public string Counter
            {
                get;
                set;
            }

            /// <summary>
            /// 
            /// </summary>
            public string PresentationName
            {
                get;
                set;
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// 
        /// </summary>
        private Collection<AvailableCountersGridRecord> _countersGridRecords;

        #endregion

        #region Protected Properties

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.UpdatePanel UpdatePanelSingleInstanceMonitorsProperties;

        /// <summary>
        /// 
        /// </summary>
        protected Panel PanelAvailableCounters;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.UpdatePanel UpdatePanelAvailableCounters;

        /// <summary>
        /// 
        /// </summary>
        protected RadGrid RadGridCounters;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.ImageButton ImgBtnAdd;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.WebControls.ImageButton ImgBtnRemove;

        /// <summary>
        /// 
        /// </summary>
        protected Panel PanelSelectedCounters;

        /// <summary>
        /// 
        /// </summary>
        protected System.Web.UI.UpdatePanel UpdatePanelSelectedCounters;

        /// <summary>
        /// 
        /// </summary>
        protected RadGrid RadGridSelectedCounters;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Skins are registered only on the first load.
            if (!Page.IsPostBack)
            {
                //Set skins
                TelerikSkinManager.RegisterTelerikSkin(Page, RadGridSelectedCounters.GetType());
                TelerikSkinManager.RegisterTelerikSkin(Page, RadGridSelectedCounters.GetType(), Skins.Windows7);
            }

            // Runs on every request, postbacks included, so the grid data exists before click and
            // NeedDataSource handlers run.
            InitControl();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called with Page Load.
        /// </summary>
        public void InitControl()
        {
            //Create and fill available counters grid
            InitAvailableCountersLists();
            FillAvailableCounters();

            //Create and fill selected counters grid
            InitSelectedCountersGrid();
            FillSelectedCountersGridData();

            if (RadGridSelectedCounters != null)
            {
                // Event subscriptions do not persist between requests, so the handler is attached
                // on each load.
                RadGridSelectedCounters.DataBound += new EventHandler(this.RadGridSelectedCounters_DataBound);
            }
        }

        /// <summary>
        /// Handles the DataBound event of the selected counters grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RadGridSelectedCounters_DataBound(object sender, EventArgs e)
        {
            FireCheckSelectedCountersIfAny(sender, e);
        }

        /// <summary>
        /// 
        /// </summary>
        public bool AnySelectedCounters
        {
            get
            {
                // Counts the rows currently bound in the grid, not the entries in the selected
                // measurements XML.
                return RadGridSelectedCounters != null &&
                       RadGridSelectedCounters.Items != null &&
                       RadGridSelectedCounters.Items.Count > 0;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Adds the available objects to the corresponding list.
        /// </summary>
        protected void InitAvailableCountersLists()
        {
            // A fresh collection on each call keeps FillAvailableCounters from appending
            // duplicates on repeated loads.
            _countersGridRecords = new Collection<AvailableCountersGridRecord>();
        }

        /// <summary>
        /// 
        /// </summary>
        protected void FillAvailableCounters()
        {
            XElement categoryElement = GetAvailableMeasurementsTree();
            AvailableCountersGridRecord gridRecord;
            if (categoryElement != null)
            {
                foreach (XElement element in categoryElement.Elements(NODE_TAG_NAME_COUNTER))
                {
                    gridRecord = new AvailableCountersGridRecord();
                    // The "id" and "name" attributes are required; a missing one throws
                    // NullReferenceException.
                    gridRecord.ID = element.Attribute("id").Value;
                    gridRecord.Counter = element.Attribute("name").Value;
                    // The presentation name falls back to the counter name.
                    if (element.Attribute("OnlinePresentationName") != null)
                    {
                        gridRecord.PresentationName = element.Attribute("OnlinePresentationName").Value;
                    }
                    else
                    {
                        gridRecord.PresentationName = element.Attribute("name").Value;
                    }
                    _countersGridRecords.Add(gridRecord);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void RadGridSelectedCounters_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            RadGridSelectedCounters.DataSource = _selectedCountersGridRecords;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void RadGridCounters_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            RadGridCounters.DataSource = _countersGridRecords;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ImgBtnAdd_Click(object sender, ImageClickEventArgs e)
        {
            if (AddClicked())
            {
                RefreshSelectedCounters();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ImgBtnRemove_Click(object sender, ImageClickEventArgs e)
        {
            if (RemoveClicked(RadGridSelectedCounters.SelectedItems))
            {
                RefreshSelectedCounters();
            }
        }

        /// <summary>
        /// Add was clicked
        /// </summary>
        /// <returns></returns>
        protected bool AddClicked()
        {
            //This function is triggered by the "Add" button
            //Add all current selected items in the table to the xml

            bool counterAdded = false;

            // add new objects - to selectedCounters xml list
            if (RadGridCounters.SelectedItems.Count > 0)
            {
                XElement selectedCountersTree = GetSelectedMeasurementsTree();
                //don't use .ForEach method for List - we want to make sure that assignment of counterAdded at the end is made only if return value was true (in case we use .ForEach example return value will not evaluate)
                foreach (GridDataItem gridItem in RadGridCounters.SelectedItems)
                {
                    // |= keeps the result true once any counter is added, while every selected
                    // item is still processed.
                    counterAdded |= AddNewCounter(selectedCountersTree,
                                                  gridItem.GetDataKeyValue("ID").ToString(),
                                                  gridItem.GetDataKeyValue("Counter").ToString(),
                                                  gridItem.GetDataKeyValue("PresentationName").ToString());
                }

                // From here on, the session MonitorInfo and its EditedMonitor are assumed to
                // exist.
                if (counterAdded)
                {
                    // set measurementsXml in MonitorInfo
                    MonitorProfileSessionStorage.GetMonitorInfo(this.Session).EditedMonitor.MeasurementsXML =
                        GetUnformattedXmlString(selectedCountersTree);

                    // The dirty flag is stored as the string "true".
                    MonitorProfileSessionStorage.SetSessionParam(this.Session, "IsDirty", "true");
                }
            }
            // The available grid is deselected even when nothing was added.
            DeselectCountersAndInstances();
            return counterAdded;
        }

        /// <summary>
        /// 
        /// </summary>
        protected void DeselectCountersAndInstances()
        {
            foreach (GridDataItem o in RadGridCounters.Items)
            {
                o.Selected = false;
            }
            UpdatePanelAvailableCounters.Update();
        }

        /// <summary>
        /// 
        /// </summary>
        protected void RefreshSelectedCounters()
        {
            InitSelectedCountersGrid();
            FillSelectedCountersGridData();
            // Clearing DataSource before Rebind makes the grid raise NeedDataSource, which reads
            // the freshly filled _selectedCountersGridRecords.
            RadGridSelectedCounters.DataSource = null;
            RadGridSelectedCounters.Rebind();
            UpdatePanelSelectedCounters.Update();
        }

        /// <summary>
        /// 
        /// </summary>
        protected void RefreshAvailableCountersLists()
        {
            // Clearing DataSource makes Rebind pull _countersGridRecords again through
            // NeedDataSource.
            RadGridCounters.DataSource = null;
            RadGridCounters.Rebind();
            UpdatePanelAvailableCounters.Update();
        }

        #endregion

        #region Public CounterMonitor members

        /// <summary>
        /// 
        /// </summary>
        public override void LoadCountersData()
        {
            InitAvailableCountersLists();
            FillAvailableCounters();
            RefreshAvailableCountersLists();
        }

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RadGridCounters_ItemDataBound(object sender, EventArgs e)
        {
            GridDataItem gdi;
            foreach (GridDataItem item in this.RadGridCounters.Items)
            {
                gdi = item;
                // The cast assumes the grid is bound to AvailableCountersGridRecord items.
                // DataItem is set only while binding.
                gdi.ToolTip = ((AvailableCountersGridRecord)gdi.DataItem).Counter;
            }
        }
    }
}
