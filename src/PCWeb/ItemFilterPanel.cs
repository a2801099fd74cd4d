/*
 * Builds and maintains the filter bar of a dashboard web part, either as server-side controls or
 * as a JSON description handed to client script. In server mode (OnFilterMethod null), Page_Load
 * and OnPreRender create one container per entry of CurrentWebPart.Filters and pick the input
 * control from the column's DataFieldType. Each control posts back to a handler that calls
 * AddFilter or RemoveFilter and then raises FilterChanged. Both of those pass through
 * UpdateFilters, which turns the dictionary into a Filter, stores the date range and mode on
 * CurrentWebPart and marks the page dirty. In client mode, ShowClientFilter registers a startup
 * script that pushes the output of CreateFilterJSON onto filtersStack. Existing filters are found,
 * refreshed or removed through container IDs of the form ContentFilter_{ItemTypeID}_{key}.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Impl;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using IXVEVO.PC.Platform.Common;
using Telerik.Web.UI;
using System.Text;
using IXVEVO.PC.Web.Presentation.Layout;
using static IXVEVO.PC.QC.Common.QCListNames;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IXVEVO.PC.BL;
using System.Xml;
using IXVEVO.PC.LTOM.Model;


namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    /// <summary>
    /// Uses CurrentWebPart, CurrentPCWebItem, IPC and Translate from its base without declaring
    /// them; the casts of IPC throughout require the hosting page to implement iPCPersistPage, and
    /// the custom-aspect methods also require UserSettingsPageBase.
    /// </summary>
    public class ItemFilterPanel : iPCViewControl
    {
        /// <summary>
        /// The {0} slot is inserted as raw HTML, so any user-derived text must be encoded before it
        /// reaches this format; SetFilterLabel encodes the context description for that reason.
        /// </summary>
        protected const string FILTER_FORMAT = "<div class='filterPanel'><span>{0}</span></div>";

        /// <summary>
        /// These resource strings are read once, when the control instance is constructed.
        /// </summary>
        protected string TXT_FILTER_BY = Resources.FilterBy;
        protected string TXT_NO_ITEM_SELECTED = Resources.NoItemSelected;
        protected string TXT_LAST_MODIFIED = Resources.LastModified;

        /// <summary>
        /// Key of the built-in date filter. Column loops and the add-filter list skip it, and
        /// UpdateFilters gives its value special date-range handling.
        /// </summary>
        private const string LAST_MODIFIED_KEY = "LastModified";

        protected PlaceHolder serverFilter;
        protected RadComboBox availableFilters;
        protected Literal lblFilter;
        protected PlaceHolder filters;
        protected PlaceHolder clientFilter;
        protected RadComboBox availableFiltersPH;
        protected HtmlGenericControl filterHolder;
        protected Literal lblFilterPH;

        //are filters changed since last refresh
        public bool IsFilterChanged { get; set; }

        /// <summary>
        /// Set only by hid_TextChanged; it tells AddAllFilters to refresh the selection of a date
        /// filter that is already rendered, rather than leaving its old text.
        /// </summary>
        public bool IsCustomDateChanged { get; set; }

        /// <summary>
        /// Key of the date filter whose hidden custom-range box changed; AddAllFilters compares
        /// column keys against it.
        /// </summary>
        public string CustomDateKey { get; set; }

        /// <summary>
        /// When true, the add-filter combo is hidden in server mode, the client combo gets
        /// display:none, and the flag is also sent to client script in the JSON.
        /// </summary>
        public bool IsReadOnly { get; set; }


        /// <summary>
        /// Controls are created during Load so that ASP.NET's second pass over postback data still
        /// reaches them and their change handlers fire before PreRender.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (OnFilterMethod == null)
            {
                // Runs before AddAllFilters so that, when TestId is a column of the item, its
                // control is built in the same pass.
                AddRelatedFilter();
                serverFilter.Visible = true;
                clientFilter.Visible = false;
                AddAllFilters();
                SetFilterLabel(lblFilter);
                
            }
            else
            {
                serverFilter.Visible = false;
                clientFilter.Visible = true;
            }

        }

        /// <summary>
        /// Runs after the postback handlers, so filters they added get their controls here;
        /// AddAllFilters skips containers that already exist, so a second call only adds missing
        /// ones.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (IsFilterChanged)
            {
                AddAllFilters();
            }

            // Rebuilt after the filters, so keys just applied drop out of the add list on this
            // same render.
            UpdateAvailableFilters();

            if (IsReadOnly)
            {
                availableFilters.Visible = false;
            }

            if (OnFilterMethod != null)
            {
                ShowClientFilter();
            }
        }

        /// <summary>
        /// Client-mode rendering: the filter description goes to script and the label is filled in
        /// the same way as in server mode.
        /// </summary>
        private void ShowClientFilter()
        {
            availableFiltersPH.Visible = true;
            if (IsReadOnly)
            {
                availableFiltersPH.Style["display"] = "none";
            }

            // A new Guid key is used on each call, so every registration is emitted as its own
            // script block instead of replacing an earlier one with the same key. The final true
            // wraps the code in script tags.
            ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(),
                String.Format("filtersStack.push({{availablesId:'{0}', containerElementId:'{1}', filters:{2}, OnFilterMethod:{3} }});",
                                availableFiltersPH.ClientID, filterHolder.ClientID,
                                JsonConvert.SerializeObject(CreateFilterJSON(), new JsonSerializerSettings
                                {
                                    Formatting = Newtonsoft.Json.Formatting.Indented,
                                    StringEscapeHandling = StringEscapeHandling.EscapeHtml
                                }), OnFilterMethod)
                , true);

            SetFilterLabel(lblFilterPH);
        }

        /// <summary>
        /// Only applies when the page is a test plan template and the part lists runs. A selected
        /// test id of zero or less means no test is selected and nothing is added; for example, id
        /// 42 adds the filter TestId = "42".
        /// </summary>
        private void AddRelatedFilter()
        {
            if (IsTestPlanTemplate && CurrentWebPart.ItemType == ItemType.Run)
            {
                int currentTestId = ((iPCPersistPage)IPC).Presenter.GetTestSetPresenter().SelectedTest_Id;
                if (currentTestId > 0)
                {
                    AddFilter("TestId", currentTestId.ToString());
                }
            }
        }

        public string OnFilterMethod { get; set; }

        /// <summary>
        /// Client ID of the container that client script fills with filters.
        /// </summary>
        public string FilterHolderID
        {
            get { return filterHolder.ClientID; }
        }

        #region iwebpart

        /// <summary>
        /// The naming container must be an iPCGridViewControl; any other parent makes this cast
        /// throw InvalidCastException.
        /// </summary>
        public override string WebPartID
        {
            get { return ((iPCGridViewControl)NamingContainer).WebPartID; }
        }

        #endregion

        #region Filters events

        /// <summary>
        /// The key comes from the "key" attribute that AddContentFilter stamps on the delete
        /// button. RemoveFilter drops both the container and the dictionary entry.
        /// </summary>
        protected void DeleteBtn_Click(object sender, ImageClickEventArgs e)
        {
            string key = ((ImageButton)sender).Attributes["key"];
            RemoveFilter(key);

            IsFilterChanged = true;
            //raise event to inform users that they need to update their lists
            FilterChanged();

        }


        /// <summary>
        /// The chosen column is stored with an empty value; its control is then created in
        /// OnPreRender because IsFilterChanged is set.
        /// </summary>
        protected void AvailableFilters_SelectedIndexChanged(object sender, EventArgs e)
        {
            string key = availableFilters.SelectedValue;
            AddFilter(key, string.Empty);
            // Resets the combo to the "-1" placeholder item, so it shows the add-filter prompt
            // again.
            availableFilters.SelectedValue = "-1";

            IsFilterChanged = true;
            //raise event to inform users that they need to update their lists
            FilterChanged();
        }

        /// <summary>
        /// Any text, including an empty string, overwrites the stored value; clearing the box keeps
        /// the key with an empty value rather than removing the filter.
        /// </summary>
        protected void Input_TextChanged(object sender, EventArgs e)
        {
            TextBox input = sender as TextBox;
            string key = input.Attributes["key"];
            string value = input.Text;
            AddFilter(key, value);

            IsFilterChanged = true;
            //raise event to inform users that they need to update their lists
            FilterChanged();
        }

        /// <summary>
        /// Same flow as the text filter; the box is configured for zero decimals and no group
        /// separator, so the stored text is a plain integer.
        /// </summary>
        protected void Numeric_TextChanged(object sender, EventArgs e)
        {
            RadNumericTextBox input = sender as RadNumericTextBox;
            string key = input.Attributes["key"];
            string value = input.Text;
            AddFilter(key, value);

            IsFilterChanged = true;
            //raise event to inform users that they need to update their lists
            FilterChanged();
        }

        /// <summary>
        /// A postback whose value did not change is ignored, so the filter is not re-stored and
        /// FilterChanged is not raised.
        /// </summary>
        protected void Date_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            if (e.Value == e.OldValue)
            {
                return;
            }

            RadComboBox dateFilter = sender as RadComboBox;
            string key = dateFilter.Attributes["key"];
            string value = dateFilter.SelectedValue;
            AddFilter(key, value);

            IsFilterChanged = true;
            //raise event to inform users that they need to update their lists
            FilterChanged();
        }

        /// <summary>
        /// Ignored when the checked-items text is unchanged.
        /// </summary>
        protected void MultiSL_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            if (e.Text == e.OldText)
            {
                return;
            }
            
            RadComboBox multiSL = sender as RadComboBox;
            // The IsDirty attribute alternates: the first qualifying event sets it and applies the
            // change, and the next one removes it and returns. Only every other changed event is
            // applied.
            if (multiSL.Attributes["IsDirty"] == null)
            {
                multiSL.Attributes["IsDirty"] = "1";
            }
            //on the second change clear the dirty mark and skip handling
            else
            {
                multiSL.Attributes.Remove("IsDirty");
                return;
            }
            
            string key = multiSL.Attributes["key"];
            // Checked values are joined with "|"; for example, checking items with values "0" and
            // "2" stores "0|2", which AddMultiCloseListFilter splits back to restore the checks.
            StringBuilder strValue = new StringBuilder();
            foreach (RadComboBoxItem item in multiSL.CheckedItems)
            {
                if (strValue.Length > 0)
                {
                    strValue.Append("|");
                }
                strValue.Append(item.Value);
            }
            string value = strValue.ToString();
            AddFilter(key, value);

            IsFilterChanged = true;
            //raise event to inform users that they need to update their lists
            FilterChanged();
        }

        /// <summary>
        /// Also wired to single close lists, since both only store SelectedValue. Choosing "None"
        /// stores an empty string rather than removing the filter.
        /// </summary>
        protected void Bool_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {

            if (e.Value == e.OldValue)
            {
                return;
            }

            RadComboBox booleanCombo = sender as RadComboBox;
            string key = booleanCombo.Attributes["key"];
            string value = booleanCombo.SelectedValue;
            AddFilter(key, value);

            IsFilterChanged = true;
            //raise event to inform users that they need to update their lists
            FilterChanged();
        }

        /// <summary>
        /// First handles the built-in LastModified filter, unless the part hides it, then every
        /// saved filter whose key is a column of the item.
        /// </summary>
        private void AddAllFilters()
        {
            if (CurrentWebPart.HideDateFilter == false)
            {
                string rangeName;
                // For a named range the translated text is used, because AddDateFilter and
                // UpdateDateFilter pick the default item by its text; a custom range uses the
                // DateRange expression of FilterCustomDateFrom and FilterCustomDateTo.
                if (CurrentWebPart.FilterDateType != DateRangeType.Custom)
                    rangeName = DateRange.GetDateRangeTypeTextFromResource(CurrentWebPart.FilterDateType);
                else
                    rangeName = new DateRange(CurrentWebPart.FilterCustomDateFrom, CurrentWebPart.FilterCustomDateTo).ToFilterExpression();

                if (filters.FindControl(string.Format("ContentFilter_{0}_{1}", CurrentPCWebItem.ItemTypeID,
                        LAST_MODIFIED_KEY)) == null)
                {
                    // In non-editable mode a read-only label is shown only when a custom start
                    // date has been set (not DateTime.MinValue); otherwise nothing is shown. In
                    // editable mode the date combo is built without a delete button.
                    if (CurrentWebPart.FilterMode == FilterMode.NonEditable)
                    {
                        if (CurrentWebPart.FilterCustomDateFrom != DateTime.MinValue)
                        {
                            AddReadOnlyFilter(Resources.LastModified, LAST_MODIFIED_KEY, rangeName, false);
                        }
                    }
                    else
                    {
                        AddDateFilter(Resources.LastModified, LAST_MODIFIED_KEY, rangeName, false, false);
                    }

                }
                else if (IsCustomDateChanged) //Date filter was exsist and potentialy we need to update it base on resize
                {
                    UpdateDateFilter(rangeName, LAST_MODIFIED_KEY);
                }
            }

            // Keys that are not columns of the item, such as a TestId that has no column, stay in
            // Filters but get no control.
            foreach (KeyValuePair<string, string> description in CurrentWebPart.Filters)
            {
                //have column and it is not hidden static date filter
                if (CurrentPCWebItem.Columns.ContainsKey(description.Key) && description.Key != LAST_MODIFIED_KEY)
                {
                    string fieldType = CurrentPCWebItem.Columns[description.Key].DataFieldType;

                    // Containers built earlier in the request are left as they are and not
                    // rebuilt.
                    if (filters.FindControl(string.Format("ContentFilter_{0}_{1}", CurrentPCWebItem.ItemTypeID, description.Key)) == null)
                    {
                        // "I" gives a numeric box, "D" a past-only date combo, "D2" a date combo
                        // with future options, "B" a boolean combo, "SL" a single list, "MultiSL"
                        // a checkbox list, and any other type a text box.
                        switch (fieldType)
                        {
                            case "I":
                                AddNumericFilter(CurrentPCWebItem.Columns[description.Key].Name, description.Key, description.Value);
                                break;
                            case "D":
                                AddDateFilter(CurrentPCWebItem.Columns[description.Key].Name, description.Key, description.Value, true, false);
                                break;
                            case "D2":
                                AddDateFilter(CurrentPCWebItem.Columns[description.Key].Name, description.Key, description.Value, true, true);
                                break;
                            case "B":
                                AddBooleanFilter(CurrentPCWebItem.Columns[description.Key].Name, description.Key, description.Value);
                                break;
                            case "SL": 
                                AddCloseListFilter(CurrentPCWebItem.Columns[description.Key], description.Key, description.Value);
                                break;
                            case "MultiSL":
                                AddMultiCloseListFilter(CurrentPCWebItem.Columns[description.Key], description.Key, description.Value);
                                break;
                            default:
                                AddInputFilter(CurrentPCWebItem.Columns[description.Key].Name, description.Key, description.Value);
                                break;
                        }
                    }
                    else if (IsCustomDateChanged && description.Key == CustomDateKey) //Filter exsist and user change it manuly - we don't need to recreate it since he already know that he change it
                    {
                        if (fieldType == "D" || fieldType == "D2")
                        {
                            UpdateDateFilter(description.Value, description.Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the client description. It makes one entry per column except LastModified and
        /// inserts LastModified at the front when it is shown. It then strips close-list data from
        /// the other types and attaches the saved values.
        /// </summary>
        private JObject CreateFilterJSON()
        {
            //generate "available filters"
            List<JObject> sortedJsonFilters = (from columnKey in CurrentPCWebItem.Columns.Keys
                                               where columnKey != LAST_MODIFIED_KEY
                                               select new { columnKey, columnData = CurrentPCWebItem.Columns[columnKey] })
                                                .Select(a => GetSingleFilter(a.columnKey, a.columnData)).ToList();
            //static LastModified
            if (!CurrentWebPart.HideDateFilter)
            {
                // LastModified is sent when the mode is editable, or when it is non-editable and
                // has a custom start date; this matches the server-side rules in AddAllFilters.
                if (CurrentWebPart.FilterMode == FilterMode.Editable ||
                    (CurrentWebPart.FilterMode == FilterMode.NonEditable && CurrentWebPart.FilterCustomDateFrom != DateTime.MinValue))
                {
                    sortedJsonFilters.Insert(0, GetSingleFilter(LAST_MODIFIED_KEY, new PCWebItemColumn { Name = Resources.LastModified, DataFieldType = "D" }));
                    string rangeName;
                    // Unlike the server path, a named range is sent as the enum name (for example
                    // "LastWeek") rather than translated text.
                    if (CurrentWebPart.FilterDateType != DateRangeType.Custom)
                        rangeName = CurrentWebPart.FilterDateType.ToString();
                    else
                        rangeName = new DateRange(CurrentWebPart.FilterCustomDateFrom, CurrentWebPart.FilterCustomDateTo).ToFilterExpression();
                    sortedJsonFilters[0].Add("SelectedValues", rangeName);
                }
            }

            //remove lists from non closelist fields , and getSelected values
            foreach (var filter in sortedJsonFilters)
            {
                // Types ending in "SL" keep their List, which covers both "SL" and "MultiSL"; all
                // others lose it.
                if (!filter["FieldType"].ToString().EndsWith("SL")) filter.Remove("List");
                string columnKey = filter["ColumnKey"].ToString();
                // LastModified is skipped because it already has SelectedValues, and JObject.Add
                // throws on a duplicate property name.
                if (LAST_MODIFIED_KEY != columnKey && CurrentWebPart.Filters.ContainsKey(columnKey))
                {
                    //close list keys to be used
                    filter.Add("SelectedValues", CurrentWebPart.Filters[columnKey]);
                }
            }

            JObject result = new JObject();

            result.Add("AllAvailableFilters", new JArray(sortedJsonFilters));
            //FilterMode
            result.Add("FilterMode", CurrentWebPart.FilterMode.ToString());
            result.Add("IsReadOnly", IsReadOnly);
            // Gives client script the page's WebPartManagerPath.
            result.Add("Context", ((iPCPersistPage)IPC).WebPartManagerPath);

            return result;
        }

        /// <summary>
        /// sets all properties to the new filter besides selected values
        /// </summary>
        /// <param name="columnKey">can create a custom filter by inserting customfilters into pcwebpart</param>
        /// <param name="columnData">can create for columns from the QC that have different definitions than the PC</param>
        /// <returns></returns>
        private JObject GetSingleFilter(string columnKey, PCWebItemColumn columnData)
        {
            return new JObject(
                         new JProperty("Name", columnData.Name),
                         new JProperty("ColumnKey", columnKey),
                         new JProperty("ClientID", CurrentPCWebItem.Name.Replace(" ", "") + "_" + columnKey),
                         new JProperty("FieldType", columnData.DataFieldType),
                         new JProperty("List", (new JObject(
                                                new JProperty("Name", columnData.ListName),
                                                new JProperty("Values", new JObject(GetCloseListValues(columnKey, columnData.ListName).Select(a => new JProperty(a.Key, a.Value)))))))
                                        );
        }
        #endregion

        #region Create Filters
        /// <summary>
        /// Creates the container: the label "title:" at index 0, then an optional delete button.
        /// Callers insert their input with AddAt(1), so it sits between the label and the button.
        /// The container ID is the lookup key used by RemoveFilter, UpdateDateFilter and
        /// AddAllFilters.
        /// </summary>
        private Control AddContentFilter(string title, string key, bool isDeletable = true)
        {
            HtmlGenericControl filterItem = new HtmlGenericControl("div");
            filterItem.ID = string.Format("ContentFilter_{0}_{1}", CurrentPCWebItem.ItemTypeID, key);
            filterItem.Attributes["class"] = "filterPanel";
            Label filterLabel = new Label();
            filterLabel.Text = string.Format("{0}:", title);
            filterItem.Controls.Add(filterLabel);

            if (isDeletable)
            {
                ImageButton deleteBtn = new ImageButton();
                deleteBtn.ID = string.Format("deleteBtn_{0}", key);

                // DeleteBtn_Click reads this attribute to know which filter to remove.
                deleteBtn.Attributes["key"] = key;
                deleteBtn.Click += new ImageClickEventHandler(DeleteBtn_Click);
                deleteBtn.ImageUrl = IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.ClosePanel;
                deleteBtn.Style.Add(HtmlTextWriterStyle.MarginLeft, "4px");
                filterItem.Controls.Add(deleteBtn);
            }

            filters.Controls.Add(filterItem);

            return filterItem;
        }

        /// <summary>
        /// Use to update value of existing filter
        /// </summary>
        /// <param name="selectedValue"></param>
        /// <param name="key"></param>
        private void UpdateDateFilter(string selectedValue, string key)
        {
            Control filterItem = filters.FindControl(
                                        string.Format("ContentFilter_{0}_{1}", CurrentPCWebItem.ItemTypeID, key));
            if (filterItem != null)
            {
                RadComboBox dateFilter = filterItem.FindControl(string.Format("DateFilter_{0}", key)) as RadComboBox;
                TextBox hidFilter = filterItem.FindControl(string.Format("DateHidFilter_{0}", key)) as TextBox;

                RadComboBoxItem defaultItem = dateFilter.FindItemByText(selectedValue);
                if (defaultItem != null)
                {
                    defaultItem.Selected = true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(selectedValue))
                    {
                        RadComboBoxItem item = new RadComboBoxItem(selectedValue);
                        dateFilter.Items.Add(item);
                        item.Selected = true;
                    }
                    hidFilter.Text = selectedValue;
                }
            }
        }

        /// <summary>
        /// Adds five past ranges, plus three future ones when isFutureDates is true (type "D2").
        /// Item text is translated while item values are the fixed identifiers, so the default is
        /// found by text: selectedValue must be display text, or a custom expression that is then
        /// added as its own item.
        /// </summary>
        private void AddDateFilter(string title, string key, string selectedValue, bool isDeletable = true, bool isFutureDates = false)
        {
            Control filterItem = AddContentFilter(title, key, isDeletable);

            RadComboBox dateFilter = new RadComboBox();

            dateFilter.Skin = "HPX";
            dateFilter.EnableEmbeddedSkins = false;

            dateFilter.Items.Add(new RadComboBoxItem(Translate("LastDay"), "LastDay"));
            dateFilter.Items.Add(new RadComboBoxItem(Translate("LastWeek"), "LastWeek"));
            dateFilter.Items.Add(new RadComboBoxItem(Translate("LastMonth"), "LastMonth"));
            dateFilter.Items.Add(new RadComboBoxItem(Translate("LastTwoMonths"), "LastTwoMonths"));
            dateFilter.Items.Add(new RadComboBoxItem(Translate("Today"), "Today"));

            if (isFutureDates)
            {
                dateFilter.Items.Add(new RadComboBoxItem(Translate("Tomorrow"), "Tomorrow"));
                dateFilter.Items.Add(new RadComboBoxItem(Translate("NextWeek"), "NextWeek"));
                dateFilter.Items.Add(new RadComboBoxItem(Translate("NextMonth"), "NextMonth"));
            }

            dateFilter.SelectedIndexChanged += new RadComboBoxSelectedIndexChangedEventHandler(Date_SelectedIndexChanged);
            dateFilter.Attributes["key"] = key;
            dateFilter.AutoPostBack = true;
            dateFilter.Style.Add("margin-left", "5px");
            dateFilter.ID = string.Format("DateFilter_{0}", key);
            RadComboBoxItem defaultItem = dateFilter.FindItemByText(selectedValue);

            // A hidden, auto-posting text box: the client dialog opened by the calendar button
            // writes a custom range into it, and the resulting text change posts back to
            // hid_TextChanged.
            TextBox hidFilter = new TextBox();
            if (defaultItem != null)
            {
                defaultItem.Selected = true;
            }
            else
            {
                if (!string.IsNullOrEmpty(selectedValue))
                {
                    RadComboBoxItem item = new RadComboBoxItem(selectedValue);
                    dateFilter.Items.Add(item);
                    item.Selected = true;
                }
                hidFilter.Text = selectedValue;
            }
            hidFilter.ID = string.Format("DateHidFilter_{0}", key);
            hidFilter.Attributes["key"] = key;
            hidFilter.Style.Add("display", "none");
            hidFilter.AutoPostBack = true;
            hidFilter.TextChanged += new EventHandler(hid_TextChanged);

            var imgCal = new ImageButton { ImageUrl = "~/Images/SVG/default/default_calendar.svg" };

            // The controls are inserted at 1 to 3, so they follow the label and precede the delete
            // button added by AddContentFilter.
            filterItem.Controls.AddAt(1, dateFilter);
            filterItem.Controls.AddAt(2, imgCal);
            filterItem.Controls.AddAt(3, hidFilter);
            String dateRange = isFutureDates ? "true" : "false";
            // Both arguments are JavaScript-string encoded because they sit inside single quotes.
            // The trailing return false keeps the image button from posting back itself.
            imgCal.OnClientClick = string.Format(@"OpenSelectDataFilterCondition('{0}', '{1}', {2});return false;", HttpUtility.JavaScriptStringEncode(hidFilter.ClientID), HttpUtility.JavaScriptStringEncode(selectedValue), dateRange);
        }

        /// <summary>
        /// Used for preset custom date filters like last build
        /// </summary>
        /// <param name="title"></param>
        /// <param name="key"></param>
        /// <param name="selectedValue"></param>
        /// <param name="isDeletable"></param>
        private void AddReadOnlyFilter(string title, string key, string selectedValue, bool isDeletable = true)
        {
            Control filterItem = AddContentFilter(title, key, isDeletable);

            Label filterLabel = new Label();
            filterLabel.Text = selectedValue;

            filterItem.Controls.AddAt(1, filterLabel);
        }

        /// <summary>
        /// Raised when the client dialog writes a custom range. Besides storing the value, it sets
        /// the flags that make AddAllFilters, during OnPreRender, show the new custom text in the
        /// existing date combo.
        /// </summary>
        private void hid_TextChanged(object sender, EventArgs e)
        {

            TextBox input = (TextBox)sender;
            string key = input.Attributes["key"];
            string value = input.Text;


            AddFilter(key, value);

            IsFilterChanged = true;
            IsCustomDateChanged = true;
            CustomDateKey = key;
            //raise event to inform users that they need to update their lists
            FilterChanged();
        }


        /// <summary>
        /// Uses the same InputFilter_{key} ID pattern as the text filter; a key only ever has one
        /// field type, so the IDs do not collide.
        /// </summary>
        private void AddNumericFilter(string title, string key, string selectedValue, bool isDeletable = true)
        {
            Control filterItem = AddContentFilter(title, key, isDeletable);

            RadNumericTextBox inputFilter = new RadNumericTextBox();
            inputFilter.NumberFormat.DecimalDigits = 0;
            inputFilter.NumberFormat.GroupSeparator = "";
            inputFilter.CssClass = "Textbox";

            inputFilter.AutoPostBack = true;
            inputFilter.ID = string.Format("InputFilter_{0}", key);
            inputFilter.Attributes["key"] = key;
            inputFilter.Text = selectedValue;
            inputFilter.TextChanged += new EventHandler(Numeric_TextChanged);
            inputFilter.Width = Unit.Pixel(50);
            inputFilter.Style.Add("padding-left", "1px");

            filterItem.Controls.AddAt(1, inputFilter);
        }


        private void AddInputFilter(string title, string key, string selectedValue, bool isDeletable = true)
        {
            Control filterItem = AddContentFilter(title, key, isDeletable);

            TextBox inputFilter = new TextBox();
            inputFilter.CssClass = "Textbox";
            inputFilter.AutoPostBack = true;
            inputFilter.ID = string.Format("InputFilter_{0}", key);
            inputFilter.Attributes["key"] = key;
            inputFilter.Text = selectedValue;
            inputFilter.TextChanged += new EventHandler(Input_TextChanged);
            inputFilter.Width = Unit.Pixel(50);
            inputFilter.Style.Add("padding-left", "1px");

            filterItem.Controls.AddAt(1, inputFilter);
        }

        /// <summary>
        /// Three fixed items; a saved empty value selects "None", and "True" or "False" select
        /// their items.
        /// </summary>
        private void AddBooleanFilter(string title, string key, string selectedValue, bool isDeletable = true)
        {
            Control filterItem = AddContentFilter(title, key, isDeletable);

            RadComboBox booleanCombo = new RadComboBox();

            booleanCombo.Skin = "HPX";
            booleanCombo.EnableEmbeddedSkins = false;

            booleanCombo.Items.Add(new RadComboBoxItem(Translate("None"), ""));
            booleanCombo.Items.Add(new RadComboBoxItem(Translate("True"), "True"));
            booleanCombo.Items.Add(new RadComboBoxItem(Translate("False"), "False"));

            booleanCombo.SelectedIndexChanged += new RadComboBoxSelectedIndexChangedEventHandler(Bool_SelectedIndexChanged);
            booleanCombo.Attributes["key"] = key;
            booleanCombo.AutoPostBack = true;

            booleanCombo.SelectedValue = selectedValue;

            booleanCombo.Style.Add("margin-left", "1px");
            filterItem.Controls.AddAt(1, booleanCombo);
        }

        /// <summary>
        /// Items show the list's display text and carry its value; for example, OpenStatus shows
        /// "Closed" with the value "0".
        /// </summary>
        private void AddCloseListFilter(PCWebItemColumn column, string key, string selectedValue, bool isDeletable = true)
        {
            Control filterItem = AddContentFilter(column.Name, key, isDeletable);

            RadComboBox filterCombo = new RadComboBox();

            filterCombo.Skin = "HPX";
            filterCombo.EnableEmbeddedSkins = false;

            filterCombo.Items.Add(new RadComboBoxItem(Translate("None"), ""));

            var filterItems = GetCloseListValues(key, column.ListName);
            foreach (KeyValuePair<string, string> item in filterItems)
            {
                filterCombo.Items.Add(new RadComboBoxItem(item.Key, item.Value));
            }

            filterCombo.SelectedIndexChanged += new RadComboBoxSelectedIndexChangedEventHandler(Bool_SelectedIndexChanged);
            filterCombo.Attributes["key"] = key;
            filterCombo.AutoPostBack = true;
            filterCombo.ID = string.Format("CloseList_{0}", key);
            filterCombo.SelectedValue = selectedValue;
            filterCombo.Style.Add("margin-left", "1px");
            filterItem.Controls.AddAt(1, filterCombo);
        }

        /// <summary>
        /// A checkbox combo with a check-all box. Each item is checked when its value appears in
        /// the "|"-separated selectedValue, which must not be null. An empty string splits into one
        /// empty element, so nothing is checked unless some item's value is empty.
        /// </summary>
        private void AddMultiCloseListFilter(PCWebItemColumn column, string key, string selectedValue, bool isDeletable = true)
        {
            Control filterItem = AddContentFilter(column.Name, key, isDeletable);
            RadComboBox filterCombo = new RadComboBox();
            filterCombo.Width = Unit.Pixel(250);
            filterCombo.CheckBoxes = true;
            filterCombo.EnableCheckAllItemsCheckBox = true;
            filterCombo.Localization.CheckAllString = Translate("CheckAll");
            filterCombo.Skin = "HPX";
            filterCombo.EnableEmbeddedSkins = false;

            string[] selectedValueArr = selectedValue.Split('|').ToArray();
            var listvalues = GetCloseListValues(key, column.ListName);
            foreach (KeyValuePair<string, string> item in listvalues)
            {
                var radComboBoxItem = new RadComboBoxItem(item.Key, item.Value);
                radComboBoxItem.Checked = selectedValueArr.Contains(item.Value);
                filterCombo.Items.Add(radComboBoxItem);
            }

            filterCombo.SelectedIndexChanged += new RadComboBoxSelectedIndexChangedEventHandler(MultiSL_SelectedIndexChanged);
            filterCombo.Attributes["key"] = key;
            filterCombo.AutoPostBack = true;
            filterCombo.ID = string.Format("MultiCloseList_{0}", key);
            filterCombo.SelectedValue = selectedValue;
            filterCombo.Style.Add("margin-left", "1px");
            filterItem.Controls.AddAt(1, filterCombo);
        }

        /// <summary>
        /// With a listName, it scans the ListNames resource set for the current UI culture and
        /// takes every entry whose resource key starts with listName, using the resource value as
        /// both text and value. Without one, it returns fixed lists for three keys, and an empty
        /// dictionary for any other key.
        /// </summary>
        private static Dictionary<string, string> GetCloseListValues(string key, string listName)
        {
            Dictionary<string, string> list = new Dictionary<string, string>();

            if (listName != null)
            {

                var closeListForList = ListNames.ResourceManager.GetResourceSet(System.Threading.Thread.CurrentThread
                    .CurrentUICulture, true, true);
                var enu = closeListForList.GetEnumerator();
                while (enu.MoveNext())
                {
                    // This is a prefix match, so any resource key that merely begins with listName
                    // is included as well.
                    if (enu.Key.ToString().StartsWith(listName))
                    {
                        // The value is used as the dictionary key, so two matching resources with
                        // the same text would make Add throw ArgumentException.
                        list.Add(enu.Value.ToString(),enu.Value.ToString());
                    }
                }
                return list;
            }

            switch (key)
            {
                case "RunStatus":
                    list.Add(Strings.Blocked, Strings.Blocked);
                    list.Add(Strings.Failed, Strings.Failed);
                    list.Add(Strings.NA, Strings.NA);
                    list.Add(Strings.NoRun, Strings.NoRun);
                    list.Add(Strings.NotCompleted, Strings.NotCompleted);
                    list.Add(Strings.Passed, Strings.Passed);
                    break;

                case "OpenStatus":
                    // Open status is stored as "0", "1" or "2" for Closed, Open and Future, while
                    // the other lists store their display text.
                    list.Add(Strings.Closed, "0");
                    list.Add(Strings.Open, "1");
                    list.Add(Strings.Future, "2");
                    break;
                case "Purpose":
                    list.Add("Controller", "Controller");
                    list.Add("Load Generator", "Load Generator");
                    list.Add("Data Processor", "Data Processor");
                    list.Add("QTP", "QTP");
                    break;
            }

            return list;
        }
        #endregion

        /// <summary>
        /// Stores the whole Filters dictionary, serialized with WCFSerilizer, under "CustomFilter"
        /// in the Global aspect of the user settings.
        /// </summary>
        public void SaveFilterToCustomAspect()
        {
            string serializedFilters = WCFSerilizer.Serialize<IDictionary<string, string>>(CurrentWebPart.Filters);
            ((UserSettingsPageBase)IPC).UserSettings.SetAspectValue(IXVEVO.PC.Web.UI.Personalization.Aspects.Global, "CustomFilter", serializedFilters);
        }

        /// <summary>
        /// A null setting means nothing was saved, and the current filters are kept. Otherwise the
        /// saved dictionary replaces Filters and is passed through UpdateFilters, and
        /// IsFilterChanged makes OnPreRender build the controls.
        /// </summary>
        public void LoadFilterFromCustomAspect()
        {
            string serializedFilters = ((UserSettingsPageBase)IPC).UserSettings.GetAspectValue(IXVEVO.PC.Web.UI.Personalization.Aspects.Global, "CustomFilter");
            if (serializedFilters != null)
            {
                IsFilterChanged = true;
                IDictionary<string, string> filters = WCFSerilizer.DeSerialize<IDictionary<string, string>>(serializedFilters);
                CurrentWebPart.Filters = filters;
                UpdateFilters(filters);
            }
        }

        #region OM

        /// <summary>
        /// Used for custom filter
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddFilter(string key, string value)
        {
            IDictionary<string, string> filters = CurrentWebPart.Filters;

            if (!filters.ContainsKey(key))
            {
                filters.Add(key, value);
            }
            else
            {
                filters[key] = value;
            }
            UpdateFilters(filters);
        }

        /// <summary>
        /// Removes the container if it is rendered, then the dictionary entry (a missing key is
        /// simply ignored by Remove), and then applies the result.
        /// </summary>
        public void RemoveFilter(string key)
        {
            Control filterItem = filters.FindControl(string.Format("ContentFilter_{0}_{1}", CurrentPCWebItem.ItemTypeID,
                key));

            if (filterItem != null)
            {
                filters.Controls.Remove(filterItem);
            }

            IDictionary<string, string> columnFilters = CurrentWebPart.Filters;
            columnFilters.Remove(key);

            UpdateFilters(columnFilters);
        }

        /// <summary>
        /// Clears the LastModified container as well; because UpdateFilters sets IsFilterChanged,
        /// OnPreRender recreates it unless the part hides the date filter.
        /// </summary>
        public void RemoveAllFilters()
        {
            IDictionary<string, string> filters = CurrentWebPart.Filters;
            filters.Clear();

            UpdateFilters(filters);

            this.filters.Controls.Clear();
        }

        /// <summary>
        /// Converts the dictionary into a Filter that starts in editable mode, saves the date range
        /// and mode on CurrentWebPart, hands both to SetFilterHandler and marks the page dirty.
        /// </summary>
        private void UpdateFilters(IDictionary<string, string> columnFilters)
        {

            Filter filter = new Filter(FilterMode.Editable);
            if (columnFilters.ContainsKey(LAST_MODIFIED_KEY))
            {
                // If the normalized value names a DateRangeType member, the range is computed from
                // the server's current time, the type is stored, and the key is removed from the
                // dictionary. For example, "LastWeek" becomes FilterDateType LastWeek, with no
                // LastModified entry left in Filters.
                string knownRangeFilterValue = DateRange.GetKnownDateRangeFilterValue(columnFilters[LAST_MODIFIED_KEY]);
                if (Enum.IsDefined(typeof(DateRangeType), knownRangeFilterValue))
                {
                    DateRangeType value = (DateRangeType)Enum.Parse(typeof(DateRangeType), knownRangeFilterValue);
                    filter.DateRange = DateRange.ToDateRange(value, BL.Server.ServerDateTime.Now);
                    CurrentWebPart.FilterDateType = value;
                    columnFilters.Remove(LAST_MODIFIED_KEY);
                }
                else
                {
                    // Any other value is parsed as a custom range whose start and end are saved.
                    // The key stays in the dictionary, and the type becomes Custom.
                    filter.DateRange = DateRange.ToDateRange(knownRangeFilterValue);
                    CurrentWebPart.FilterCustomDateFrom = filter.DateRange.Start;
                    CurrentWebPart.FilterCustomDateTo = filter.DateRange.End;
                    CurrentWebPart.FilterDateType = DateRangeType.Custom;
                }
            }

            var template = ((iPCPersistPage)IPC).PCWebItemHelper.TemplateWebParts[
                    ((IDashboardPresenter)((iPCPersistPage)IPC).Presenter)
                        .TemplateId];
            // Only built-in templates can force a mode: if their item for this type defaults to
            // non-editable, the filter becomes non-editable whatever the dictionary holds.
            if (template.IsUserTemplate == false)
            {
                var tiwi = template.GetItemByItemType(CurrentWebPart.ItemType);
                if (tiwi != null && tiwi.DefaultFilterMode == FilterMode.NonEditable)
                {
                    filter.Mode = FilterMode.NonEditable;
                }
            }

            CurrentWebPart.Filters = columnFilters;
            CurrentWebPart.FilterMode = filter.Mode;

            IsFilterChanged = true;
            CurrentWebPart.SetFilterHandler(filter, columnFilters);
            IPC.SetDirty();
        }
        #endregion
        //Filter changed event
        public event Action FilterChanged = delegate { };

        /// <summary>
        /// Looked up on every access; it is null when the template has no item for this type, which
        /// SetFilterLabel checks.
        /// </summary>
        private TemplateWebItem TemplateWebItem
        {
            get
            {
                return ((iPCPersistPage)IPC).PCWebItemHelper.TemplateWebParts[
                    ((IDashboardPresenter)((iPCPersistPage)IPC).Presenter)
                        .TemplateId].GetItemByItemType(CurrentWebPart.ItemType);
            }
        }

        /// <summary>
        /// Rebuilt on each render: the "-1" prompt comes first, then every column that is not
        /// LastModified and has no filter yet.
        /// </summary>
        private void UpdateAvailableFilters()
        {
            availableFilters.Items.Clear();
            availableFilters.Style.Add("float", "left");
            availableFilters.Items.Add(new RadComboBoxItem(Translate("AddFilter"), "-1"));

            availableFilters.SelectedIndexChanged += new RadComboBoxSelectedIndexChangedEventHandler(AvailableFilters_SelectedIndexChanged);

            foreach (string key in CurrentPCWebItem.Columns.Keys)
            {
                if (!CurrentWebPart.Filters.ContainsKey(key) && key != LAST_MODIFIED_KEY)
                {
                    availableFilters.Items.Add(new RadComboBoxItem(CurrentPCWebItem.Columns[key].Name, key));
                }
            }
        }

        /// <summary>
        /// Hidden unless the template item defaults to non-editable. The text is normally "Last
        /// modified [range]". When the part's own mode is non-editable, it becomes the context icon
        /// and the HTML-encoded context description instead, since FILTER_FORMAT inserts it
        /// unencoded.
        /// </summary>
        private void SetFilterLabel(Literal label)
        {
            label.Visible = false;

            if (TemplateWebItem != null && TemplateWebItem.DefaultFilterMode == FilterMode.NonEditable)
            {
                string strValue;
                if (CurrentWebPart.FilterDateType != DateRangeType.Custom)
                {
                    strValue = String.Format("{0} [{1}]", TXT_LAST_MODIFIED, DateRange.GetDateRangeTypeTextFromResource(CurrentWebPart.FilterDateType));
                }
                else
                {
                    strValue = String.Format("{0} [{1}]", TXT_LAST_MODIFIED, new DateRange(CurrentWebPart.FilterCustomDateFrom, CurrentWebPart.FilterCustomDateTo).ToFilterExpression());
                }

                if (CurrentWebPart.FilterMode == FilterMode.NonEditable)
                {
                    strValue = String.Format("<img style='float:left; margin-top:3px' src='{0}'/> <span id='relatedTestName'>{1}</span>", GetContextIcon(CurrentPCWebItem.Context), HttpUtility.HtmlEncode(GetFilterDescription(CurrentPCWebItem.Context)));
                }

                label.Text = String.Format(FILTER_FORMAT, strValue);
                label.Visible = true;

            }
        }

        /// <summary>
        /// Only TestSet and Run contexts have icons; null and any other context give an empty
        /// string.
        /// </summary>
        private static string GetContextIcon(ItemType? context)
        {
            if (context != null)
            {
                if (context == ItemType.TestSet)
                    return IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.SmallFilterByPerformanceTestContext;

                if (context == ItemType.Run)
                    return IXVEVO.PC.Web.UI.UserSite.Images.ConstImages.SmallFilterByTestRunsContext;
            }
            return String.Empty;
        }

        /// <summary>
        /// For TestSet it gives "test set [name]", followed by ";test [name]" when a test is
        /// selected. For Run it gives "dashboard name [run]". Any other or null context gives an
        /// empty string.
        /// </summary>
        private string GetFilterDescription(ItemType? context)
        {
            StringBuilder result = new StringBuilder();

            if (context != null)
            {
                // The item is looked up by the context's numeric value as a string; this runs for
                // every non-null context, so PCWebItems must contain that key.
                string currentDashboardName = IPC.PCWebItems[((int)context).ToString()].Name;

                switch (context)
                {
                    case ItemType.TestSet:
                        result.Append(String.Format("{0} [{1}]", Resources.PerformanceTestSet, GetSelectedContextName(((iPCPersistPage)IPC).SelectedTestSetName)));
                        if (string.IsNullOrEmpty(IPC.SelectedTestName) == false)
                        {
                            result.Append(";");
                            result.Append(String.Format("{0} [{1}]", Resources.PerformanceTest, IPC.SelectedTestName));
                        }
                        break;
                    case ItemType.Run:
                        result.Append(String.Format("{0} [{1}]", currentDashboardName, GetSelectedContextName(IPC.SelectedTestRun)));
                        break;
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// A null or empty name is replaced by the "no item selected" text.
        /// </summary>
        private string GetSelectedContextName(string name)
        {
            if (String.IsNullOrEmpty(name)) name = TXT_NO_ITEM_SELECTED;
            return name;
        }

    }
}
