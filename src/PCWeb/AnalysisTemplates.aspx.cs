/*
 * Lists analysis templates in a RadGrid web part and drives its toolbar from the selected row.
 * GetListDataSource turns the presenter's templates into a DataTable, restores the saved page
 * index, sets the virtual item count and greys out the view unless a date filter or test set is
 * active. OnPreRender runs in a fixed order: filter, sizing, base pre-render, a rebind only when
 * the presenter asks for one, reselecting the presenter's selected template, then the toolbar
 * state. The row markup calls the three Set* helpers to emit encoded icon and download-link HTML
 * per row.
 */
using System;
using System.Data;
using System.Collections;
using System.Linq;
using System.Web;
using System.Collections.Specialized;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Model.Api;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using PresUI=IXVEVO.PC.Web.Presentation.UI;
using Resources = IXVEVO.PC.Web.UI.UserSite.PCWeb.Resources;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.Presentation.UI.Data;
using IXVEVO.PC.Web.Model;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.WebControls;
using Site = IXVEVO.PC.Web.UI.UserSite.Properties.Resources;
using IXVEVO.PC.Web.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class AnalysisTemplates : iPCGridViewControl
    {
        /// <summary>
        /// Only DELETE is a command name; the TXT_ and tooltip constants are resource keys passed
        /// to Translate, and the two TXT_ texts take a user name through a {0} placeholder.
        /// </summary>
        const string DELETE = "Delete";
        const string TXT_CHECKED_OUT = "AnalysisTemplateCheckedOut";
        const string TXT_LOCKED = "AnalysisTemplateLocked";
        const string CREATE_NEW_TOOLTIP = "CreateNewAnalysisTemplate";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AnalysisTemplates));

        /// <summary>
        /// The selected template's ID is read from the cell at this index, so it must match the ID
        /// column's position in the grid markup.
        /// </summary>
        private const int ANALYSIS_TEMPLATES_ID_CELL_INDEX = 2;
        private const int WEB_PART_PADDING = 134;
		
        protected RadToolBar toolbar;
        protected ItemFilterPanel filters;
        protected Panel disabledPanel;
		/// <summary>
		/// Not used anywhere in this class.
		/// </summary>
		protected message divimg1;
		protected RadGrid list;

        protected override void OnInit(EventArgs e)
        {
            // Both values are assigned before base.OnInit runs, so they are already set while the
            // base class initializes.
            IsRebindInClient = true;
            GridRadPanePadding = 196; 
			base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            SetFilter();
            SetElementsHeight();
            base.OnPreRender(e);
            // Rebinding before SetSelectedRow means the selection lands on the freshly bound
            // items, and UpdateToolBarState runs last so it sees that selection.
            GridViewRebind(Presenter.IsBindNeeded());
            SetSelectedRow();
			UpdateToolBarState();
        }
        
        private void SetElementsHeight()
        {
            int height;
            int.TryParse(IPC.ClientHeight, out height);
            // For example, a client height of "900" gives 890, and a full-screen grid gets 890 -
            // 196 = 694 px.
            height = height - 10;
            GridViewControl.Height = ((BaseWebPart)CurrentWebPart).IsFullScreen
                                                         ? height - GridRadPanePadding
                                                         : GridRadPanePadding - WEB_PART_PADDING + 380 + 3;
            // The disabled overlay panel is given the same height as the grid so it covers it
            // exactly.
            disabledPanel.Style.Add("height", GridViewControl.Height.Value + "px");
        }

        private void SetSelectedRow()
        {
            for (int index = 0; index < GridViewControl.Items.Count; index++)
            {
                // Matches the "Id" cell text against the presenter's selected ID as a string, and
                // every matching row is marked selected.
                if (GridViewControl.MasterTableView.Items[index]["Id"].Text.Equals(Presenter.SelectedAnalysisTemplateId.ToString()))
                {
                    GridViewControl.MasterTableView.Items[index].Selected = true;
                }
            }
        }
        
		protected int AnalysisTemplateID
		{
			get
			{
				var selectedItem = list.SelectedItems;

				if (selectedItem.Count > 0)
				{
					return Convert.ToInt32(selectedItem[0].Cells[ANALYSIS_TEMPLATES_ID_CELL_INDEX].Text);
				}

				// -1 means nothing is selected; callers test "> -1" or "> 0" against it.
				return -1;
			}
		}
		
		protected override RadGrid GridViewControl
        {
            get { return list; }
        }

        protected override object GetListDataSource()
        {
            IList<IAnalysisTemplate> analysisTemplates = Presenter.Get();
            var dataTable = IPC.DataHelper.GetDataTableFromCollection(analysisTemplates);

            // This flag makes the icon and link helpers render "&nbsp;" instead of reading the
            // placeholder row.
            if (dataTable.Rows.Count == 0)
            {
                IsEmptyDataSourceGrid = true;
            }
            // Grid state is read from the session under ItemType.FilterDefaultTemplate.
            GridSettingsCollection gridCollection = TypedSession.UserSiteGridPersonalization.GetGridState(ItemType.FilterDefaultTemplate);

            if (gridCollection != null)
            {
                int gridPageIndex = gridCollection.CurrentPageIndex;
                // The saved page is restored only if it still exists, e.g. a saved index 3 with
                // PageCount 3 is ignored, since valid indexes are 0 to 2.
                if (GridViewControl.MasterTableView.PageCount > gridPageIndex)
                {
                    GridViewControl.MasterTableView.CurrentPageIndex = gridPageIndex;
                }
            }
            // The virtual count is set from the full list length, so the pager reflects every
            // template.
            GridViewControl.MasterTableView.VirtualItemCount = analysisTemplates.Count;
            SetViewEnableMode();

            return dataTable;
        }

        protected void SetViewEnableMode()
        {
            // The view is enabled when the date filter is on or a test set ID above zero is
            // chosen.
            var cnd = IsFilterByDate || IPC.CurrentTemplate.SelectedTestSet > 0;
            HandlerEnableView(cnd, disabledPanel);
        }

        protected string SetCheckedOutStateIcon(object dataItem)
		{
			var containerTable = dataItem as DataRowView;
			var stateIcon = "&nbsp;";
			if (containerTable != null && !IsEmptyDataSourceGrid)
			{
                bool isCheckedOut;
                // TryParse leaves false for anything other than a "True"/"False" text, such as an
                // empty or null column value.
                bool.TryParse(containerTable["IsCheckedOut"].ToString(), out isCheckedOut);

                bool isCheckedOutByMe;
                bool.TryParse(containerTable["IsCheckedOutByMe"].ToString(), out isCheckedOutByMe);

                // A row checked out by the current user gets the unlock icon with that user's
                // name; one checked out by someone else gets the lock icon with the CheckoutBy
                // value; any other row gets "&nbsp;". The alt text is attribute-encoded.
                if (isCheckedOut)
				{
                    if (isCheckedOutByMe)
                    {
                        stateIcon = string.Format("<img src='../images/OneVoice/{0}' alt='{1}'> ", "ic_unlock_8.png", HttpUtility.HtmlAttributeEncode(String.Format(Translate(TXT_CHECKED_OUT), ((PageBase)IPC).CurrentUserName)));
                    }
                    else
                    {
                        stateIcon = string.Format("<img src='../images/OneVoice/{0}' alt='{1}'> ", "ic_lock_8.png", HttpUtility.HtmlAttributeEncode(String.Format(Translate(TXT_LOCKED), containerTable["CheckoutBy"])));
                    }
                }
			}
            return stateIcon;
		}

        private IAnalysisTemplatesPresenter Presenter
        {
			// The presenter is looked up through IPC on every access rather than stored.
			get { return IPC.Presenter.GetAnalysisTemplatesPresenter(); }
        }


        protected void OnToolbarButtonClick(object sender, RadToolBarEventArgs e)
        {
            string command = (e.Item as RadToolBarButton).CommandName;

            // Only Delete is handled on the server; after deleting, the web part is refreshed so
            // the grid reloads.
            if (command == DELETE)
            {
                Presenter.Delete();
                CurrentWebPart.OnRefreshHandler();
            }

        }
        
        private RadToolBarButton CreateToolBar
        {
            // The four button properties read toolbar items by position 0 to 3, so the markup's
            // button order must match.
            get { return (RadToolBarButton)toolbar.Items[0]; }
        }

        private RadToolBarButton UploadToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[1]; }
        }

        private RadToolBarButton DownloadToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[2]; }
        }

        private RadToolBarButton DeleteToolBar
        {
            get { return (RadToolBarButton)toolbar.Items[3]; }
        }

        private void UpdateToolBarState()
        {
            // These flags are rendered as "True"/"False" HTML attributes on the toolbar.
            toolbar.Attributes.Add("IsFilterByDate", IsFilterByDate.ToString());
            toolbar.Attributes.Add("IsAllowCreateNew", Presenter.Permissions.IsAllowCreateNew.ToString());
            toolbar.Attributes.Add("IsAllowDelete", Presenter.Permissions.IsAllowDelete.ToString());

            CreateToolBar.Attributes["CurrentWebPart"] = CurrentWebPart.WebPartID;
            UploadToolBar.Attributes["CurrentWebPart"] = CurrentWebPart.WebPartID;
            DeleteToolBar.Attributes["CurrentWebPart"] = CurrentWebPart.WebPartID;

			// True whenever a row is selected, because AnalysisTemplateID returns -1 only when
			// nothing is selected.
			var selectedItem = AnalysisTemplateID >	-1;
			bool selectedItemHasFile = SelectionHasFileContent;
            
            var selectionCommandlineArgs = SelectionCommandlineArgs;
            // Upload and Download carry the same query string built from the current selection.
            UploadToolBar.CommandArgument = selectionCommandlineArgs;
            DownloadToolBar.CommandArgument = selectionCommandlineArgs;

			// The Create button's tooltip and state depend on IsFilterByDate and the create
			// permission; Upload and Delete need a selection, Download needs a selection that has
			// a file.
			SetToolBarButtonState(CreateToolBar, DisabledToolTip(Translate(CREATE_NEW_TOOLTIP)), IsFilterByDate, Presenter.Permissions.IsAllowCreateNew, ConstImages.CreateNew);
			SetToolBarButtonState(UploadToolBar, selectedItem, ConstImages.Upload);
			SetToolBarButtonState(DownloadToolBar, selectedItemHasFile, ConstImages.Download);
			SetToolBarButtonState(DeleteToolBar, selectedItem, Presenter.Permissions.IsAllowDelete, ConstImages.Delete);
		}
        
        protected bool SelectionHasFileContent
        {
            get
            {
                // Requires an ID above zero, then searches a fresh Presenter.Get() result for that
                // ID; the result is true only if the template is found and has a non-empty file
                // name.
                if (AnalysisTemplateID > 0)
                {
                    var selected = Presenter.Get().FirstOrDefault(temp => temp.Id == AnalysisTemplateID);
                    if (selected != null && !string.IsNullOrEmpty(selected.FileName))
                    {
                        return true;
                    }
                }
                
                return false;
            }
        }

        protected string SelectionCommandlineArgs
        {
            get { return CreateCommandlineArgs(AnalysisTemplateID); }
        }

        /// <summary>
        /// Always adds resourceId; resourceName and fileName are added only when the template is
        /// found and has a file. For example, ID 7 named "My T" with file "a.zip" gives
        /// "resourceId=7&amp;resourceName=My+T&amp;fileName=a.zip", and no selection gives
        /// "resourceId=-1".
        /// </summary>
        protected string CreateCommandlineArgs(int analysisTemplateID)
        {
            var nameValues = new NameValueCollection(3);

            nameValues.Add("resourceId", analysisTemplateID.ToString());
            var selected = Presenter.Get().FirstOrDefault(temp => temp.Id == analysisTemplateID);
            if (selected != null && !string.IsNullOrEmpty(selected.FileName))
            {
                nameValues.Add("resourceName", selected.Name);
                nameValues.Add("fileName", selected.FileName);
            }

            return ToQueryString(nameValues);
        }

        private static String ToQueryString(NameValueCollection nvc)
        {
            // Each value of each key becomes an URL-encoded key=value pair, so a key with several
            // values repeats, and the pairs are joined with "&".
            var array = (from key in nvc.AllKeys
                         from value in nvc.GetValues(key)
                         select string.Format("{0}={1}", HttpUtility.UrlEncode(key), HttpUtility.UrlEncode(value)))
                .ToArray();
            return string.Join("&", array);
        }
        
        private string DisabledToolTip(string enabledTooltip)
        {
            var tooltip = enabledTooltip;
            // The given tooltip is kept only while the date filter is on; otherwise the "creation
            // disabled" text replaces it.
            if (!IsFilterByDate)
            {
				tooltip = Translate("CreateAnalysisTemplateIsDisabled");
            }

            return tooltip;
        }
            
        protected string SetAnalysisTemplateIcon(object dataItem)
        {
            var containerTable = dataItem as DataRowView;
            // Only rows whose TypeName is "Analysis Template" get the icon followed by the
            // HTML-encoded name.
            if (containerTable != null && !IsEmptyDataSourceGrid && containerTable["TypeName"].ToString() == "Analysis Template")
            {
                return
                    string.Format(
                        "<img src='../images/OneVoice/ictb_analysistemplate_16.png'/>{0}", HttpUtility.HtmlEncode(containerTable["Name"].ToString()));
            }

            return "&nbsp;";
        }

        protected string SetAnalysisTemplateDownloadHyperlink(object dataItem)
        {
            var containerTable = dataItem as DataRowView;
            Int32 resourceID;
            // The link is emitted only for template rows whose Id parses as an integer; its href
            // passes that row's query string to the client-side openDownload, and each call
            // re-reads Presenter.Get().
            if (containerTable != null && !IsEmptyDataSourceGrid && containerTable["TypeName"].ToString() == "Analysis Template" &&
                Int32.TryParse(containerTable["Id"].ToString(), out resourceID))
            {
                return
                    string.Format(
                        "<a href=\"javaScript:openDownload('{0}');\">{1}</a>", CreateCommandlineArgs(resourceID),
                        HttpUtility.HtmlEncode(containerTable["FileName"].ToString()));
            }

            return "&nbsp;";
        }
    }
}
