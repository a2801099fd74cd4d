/*
 * Grid web part listing the results of the selected test run, with a toolbar button to download
 * one result. The data comes from the results presenter. The page index is restored from stored
 * grid personalization, and the virtual item count is set for server-side paging. The grid is
 * disabled when no test run is selected. Pre-render rebinds the grid, reselects the row matching
 * the presenter's selected result id, and then updates the download button.
 */
using System;
using IXVEVO.LT.Exception;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.UI.WebControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.UI.UserSite.Images;
using System.Collections.Generic;
using IXVEVO.PC.Web.Model.Api;
using Panel = System.Web.UI.WebControls.Panel;
using IXVEVO.PC.Web.UI.Personalization;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Log.Helper;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

using IXVEVO.PC.Common.Log;


namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class RunsResults : iPCGridViewControl
    {
        /// <summary>
        /// ResultID reads the id from the selected row by position, so reordering the grid's
        /// columns changes which value is read.
        /// </summary>
        private const int RESULT_ID_CELL_INDEX = 2;

        public RadGrid RunsResultsGrid
        {
            get { return list; }
        }

        public RadToolBar RunsResultsToolBar
        {
            get { return toolbar; }
        }

        public Panel DisabledPanel
        {
            get { return disabledPanel; }
        }

        protected override void OnInit(EventArgs e)
        {
            IsRebindInClient = true;
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            GridViewControl.PagerStyle.Mode = GridPagerMode.NumericPages;
            SetFilter();
            divimg1.addval(Translate("NoTestRunwasselected"),Translate("imgNoTestRunSelected"), "img_noTestRun");
        }

        protected override void OnPreRender(EventArgs e)
        {
            SetFilter();
            base.OnPreRender(e);
            GridViewRebind();

            // restore selected rows after grid rebind
            SetSelectedRow();

            // This runs after the selection is restored because ResultID reads the grid's selected
            // items.
            UpdateToolBarState();
        }

        protected override RadGrid GridViewControl
        {
            get { return list; }
        }
        protected override object GetListDataSource()
        {
            
            
            IList<IResult>results = Presenter.Get();
            
            // set grid page index form stored grid personalization settings
            GridSettingsCollection settingsColl = TypedSession.UserSiteGridPersonalization.GetGridState(ItemType.RunResults);
            // Settings are null when nothing is stored. A stored index is applied only if it is
            // below PageCount: with three pages, stored index 3 is ignored and index 2 is kept.
            if (settingsColl != null)
            {
                int currentPageIndex = settingsColl.CurrentPageIndex;
                if (GridViewControl.MasterTableView.PageCount > currentPageIndex)
                    GridViewControl.MasterTableView.CurrentPageIndex = currentPageIndex;
            }

            if (results.Count == 0)
            {
                // The flag blanks the type icons and disables the download button.
                IsEmptyDataSourceGrid = true;
            }
            // for server side paging we have to specify virtual item count exactly
            GridViewControl.MasterTableView.VirtualItemCount = results.Count;

            // disable grid if test run is not selected and set corresponding message
            SetViewEnableMode();
           
            return results;
        }


        public IResultsPresenter Presenter
        {
            get { return (IPC).Presenter.GetResultsPresenter(); }
        }        

        /// <summary>
        /// Uppercasing makes the type match case-insensitive, so "Html Report" gets the HTML report
        /// icon. Custom and rich reports share one icon. Unknown types, and any row while the grid
        /// is flagged empty, get the blank image.
        /// </summary>
        protected string SetResultTypeIcon(object resultObj)
        {
            IResult result = resultObj as IResult;
            string imageUrl = ConstImages.Blank;
            
            if (result != null && !IsEmptyDataSourceGrid)
            {
                switch (result.Type.ToUpper())
                {
                    case "OUTPUT LOG":                    
                        imageUrl = ConstImages.OutputLogResults;
                        break;
                    case "HTML REPORT":                    
                        imageUrl = ConstImages.HtmlReport;
                        break;
                    case "RAW RESULTS":
                        imageUrl = ConstImages.RawResults;
                        break;
                    case "ANALYZED RESULT":                    
                        imageUrl = ConstImages.AnalyzedResults;
                        break;                    
                    case "CUSTOM REPORT":
                    case "RICH REPORT":
                        imageUrl = ConstImages.RichReport;
                        break;                    
                    default :
                        break;
                }
            }
            
            return imageUrl;
        }        

        protected int ResultID
        {
            get
            {
                if (list.SelectedItems.Count > 0)
                {
                    // Cell text that is not numeric makes Convert.ToInt32 throw a FormatException.
                    return Convert.ToInt32(list.SelectedItems[0].Cells[RESULT_ID_CELL_INDEX].Text);
                }
                else
                {
                    // -1 means no row is selected, and it becomes the download argument "-1".
                    return -1;
                }
            }
        }

        private void UpdateToolBarState()
        {
            // Enabling depends on the presenter's stored selection, while the command argument
            // comes from the grid's selected row.
            bool enableToolbar = Presenter.SelectedResultId > 0 && !IsEmptyDataSourceGrid;
            

            SetImage(DownloadToolBar, ConstImages.Download);

            DownloadToolBar.CommandArgument = ResultID.ToString();
            DownloadToolBar.Enabled = enableToolbar;
        }

        private RadToolBarButton DownloadToolBar
        {
            // The download button must be the first toolbar item; any other item type makes the
            // cast throw.
            get { return (RadToolBarButton)toolbar.Items[0]; }
        }

        private void SetSelectedRow()
        {
            // Each row whose "Id" text equals the stored result id is selected, so duplicate ids
            // select several rows.
            for (int i = 0; i < GridViewControl.Items.Count; i++)
            {
                // row is selected
                if (GridViewControl.MasterTableView.Items[i]["Id"].Text.Equals(Presenter.SelectedResultId.ToString()))
                {
                    GridViewControl.MasterTableView.Items[i].Selected = true;
                }
            }
        }

        public bool IsEnableView
        {
       
            // The view is enabled only when the page holds a non-empty selected test run.
            get { return !string.IsNullOrEmpty(IPC.SelectedTestRun); }
        }

        protected void SetViewEnableMode()
        {
            HandlerEnableView(IsEnableView, disabledPanel);
        }
       
    }
}
