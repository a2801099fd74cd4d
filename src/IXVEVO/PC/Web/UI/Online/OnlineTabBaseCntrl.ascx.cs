/*
 * Shared base for online tab user controls that host a RadGrid. It builds a custom pager row
 * holding the grid's numeric pager, a page-size drop-down and a translated paging summary. It
 * applies a new page size given as a string and keeps a refresh counter in ViewState. Derived
 * controls supply the ViewState key through RefreshDataCounterViewStateString and may change the
 * counter ceiling by overriding RefreshDataConterMax. Translations come from the hosting page,
 * which must be a PageBase.
 */
using Telerik.Web.UI;

using IXVEVO.LT.Model;
using IXVEVO.PC.Logd.Model;
using IXVEVO.PC.LTEM.Services;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.UI.Common;

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.Online
{
    public abstract class OnlineTabBaseCntrl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Ceiling for the refresh counter; once the stored counter reaches it, the setter stops
        /// accepting new values.
        /// </summary>
        private const int REFRESH_DATA_COUNTER_MAX_DEFAULT = 3;

        // by logut-profile
        private const int DEFAULT_PAGE_SIZE = 10;

        private const String PAGER_PLACE_HOLDER = "NumericPagerPlaceHolder";
        /// <summary>
        /// ViewState key for the refresh counter; each derived control returns its own constant.
        /// </summary>
        protected abstract string RefreshDataCounterViewStateString { get;}

        /// <summary>
        /// Called for a grid pager item. The pager template must contain a control with ID
        /// NumericPagerPlaceHolder, or FindControl returns null and adding to it throws. The
        /// numeric pager, the page-size panel and the description panel are appended in that order,
        /// which is their order on the page.
        /// </summary>
        protected void CreateCustomePager(GridPagerItem gridPager,RadGrid grid, string jsSelectedIndexChanged)
        {
            Control numericPager = gridPager.GetNumericPager();
            //Find placeholder
            Control pPlaceHolder = gridPager.FindControl(PAGER_PLACE_HOLDER);
            //Add netric pager control
            pPlaceHolder.Controls.Add(numericPager);

            //Create and add page size panel
            Panel pPageSizePanel = CreatePageSizePanel(grid, jsSelectedIndexChanged);
            //Create and add paging descripton panel
            Panel pPagingDescriptionPanel = CreatePagingDescriptionPanel(grid);
            pPlaceHolder.Controls.Add(pPageSizePanel);
            pPlaceHolder.Controls.Add(pPagingDescriptionPanel);
        }

        protected bool ChangeGridPageSize(RadGrid grid, string newValue)
        {
            bool isChanged = false;
            int pageSize = 0;

            // Any text that is not an integer, including null or empty, falls back to 10; e.g.
            // "abc" on a grid already at 10 returns false and leaves the grid alone.
            if (!int.TryParse(newValue, out pageSize))
            {
                pageSize = DEFAULT_PAGE_SIZE;
            }

            if (pageSize != grid.PageSize)
            {//Only do when page size changed
                grid.PageSize = pageSize;
                isChanged = true;
            }

            // True tells the caller it must rebind the grid.
            return isChanged;
        }

        private Panel CreatePageSizePanel(RadGrid grid, string jsSelectedIndexChanged)
        {
            Label pPageSizeLabel = new Label();

            //Add Label
            pPageSizeLabel.Text = (this.Page as PageBase).Translate("PageSize");
            pPageSizeLabel.Style[HtmlTextWriterStyle.MarginRight] = "3px";

            //Add Combobox
            DropDownList pPageSizeComboBox = new DropDownList();
            // The choices are 10, 20, 30, 40 and 50, with the default page size first.
            pPageSizeComboBox.DataSource = new int[] { DEFAULT_PAGE_SIZE, 20, 30, 40, 50 };
            pPageSizeComboBox.SelectedValue = grid.PageSize.ToString();
            pPageSizeComboBox.Width = Unit.Pixel(50);
            pPageSizeComboBox.EnableViewState = false;
            pPageSizeComboBox.AutoPostBack = false;
            // The drop-down never posts back by itself; a change reaches the server only through
            // the supplied client script.
            pPageSizeComboBox.Attributes["onchange"] = jsSelectedIndexChanged;

            return new Panel()
            {
                CssClass = "rgWrap rgNumPart",
                Style =
                {
                    [HtmlTextWriterStyle.MarginLeft] = "35px"
                },
                Controls =
                {
                    pPageSizeLabel,pPageSizeComboBox
                }
            };
        }

        private Panel CreatePagingDescriptionPanel(RadGrid grid)
        {
            GridPagingManager pPagingManager = grid.MasterTableView.PagingManager;
            Label pPagingDescriptionLabel = new Label();
            // The page and row indexes are shifted by one so they read from 1; the five values
            // fill placeholders 0 to 4 of the translated PagerFMT string.
            pPagingDescriptionLabel.Text = 
                string.Format((this.Page as PageBase).Translate("PagerFMT"),
                    pPagingManager.CurrentPageIndex + 1,
                    pPagingManager.PageCount,
                    pPagingManager.FirstIndexInPage + 1,
                    pPagingManager.LastIndexInPage + 1,
                    pPagingManager.DataSourceCount);
            return new Panel()
            {
                CssClass = "rgWrap rgInfoPart",
                Controls =
                {
                    pPagingDescriptionLabel
                }
            };
        }

        protected virtual int RefreshDataConterMax
        {
            get {
                return REFRESH_DATA_COUNTER_MAX_DEFAULT;
            }
        }

        protected int RefreshDataCounter
        {
            get
            {
                int refresh = 0;
                // A missing or non-numeric ViewState entry reads as 0.
                if (ViewState[RefreshDataCounterViewStateString] != null)
                {
                    int.TryParse(ViewState[RefreshDataCounterViewStateString].ToString(), out refresh);
                }

                return refresh;
            }
            set
            {
                int _refresh = 0;
                // If nothing numeric is stored yet, any value is written. Otherwise the write
                // happens only while the stored value is below the ceiling, so with the default of
                // 3 the values 0, 1, 2 and 3 are stored and a later assignment of 4, or even of 0,
                // is ignored.
                if (ViewState[RefreshDataCounterViewStateString] != null && int.TryParse(ViewState[RefreshDataCounterViewStateString].ToString(), out _refresh))
                {
                    if (_refresh < RefreshDataConterMax)
                    {
                        ViewState[RefreshDataCounterViewStateString] = value;
                    }
                }
                else
                {
                    ViewState[RefreshDataCounterViewStateString] = value;
                }
            }
        }
    }
}
