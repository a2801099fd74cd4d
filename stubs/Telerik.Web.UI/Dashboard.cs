// Stand-in for the Telerik controls of the dashboard's views. Date picker: <input type="date" name="UniqueID">, its
// posted value is SelectedDate. List box with CheckBoxes: an item is checked when it is selected (the list posts the
// selected options). Rotator: an unordered list of its data items' text. Media player: a <video> of Source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class GridTableView
    {
        /// <summary>The count of all the list's items when the grid shows a page of them.</summary>
        public int VirtualItemCount
        {
            get { return OwnerGrid.VirtualItemCount; }
            set { OwnerGrid.VirtualItemCount = value; }
        }
    }

    public partial class RadSplitter
    {
        public RadPane GetPaneById(string id)
        {
            return FindControl(id) as RadPane;
        }
    }

    public partial class RadComboBox
    {
        public bool EnableCheckAllItemsCheckBox { get; set; }
    }

    public partial class RadComboBoxLocalization
    {
        public string CheckAllString { get; set; }
    }

    public partial class RadListBox
    {
        public CultureInfo Culture { get; set; }
        public bool CheckBoxes { get; set; }
    }

    public partial class RadListBoxItem
    {
        public bool Checked
        {
            get { return Selected; }
            set { Selected = value; }
        }
    }

    public partial class RadDatePicker : RadWebControl, IPostBackDataHandler
    {
        public DateTime? SelectedDate
        {
            get { return ViewState["SelectedDate"] as DateTime?; }
            set { ViewState["SelectedDate"] = value; }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            DateTime date;
            var value = values[UniqueID];
            if (value == null)
                return false;
            SelectedDate = DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : (DateTime?)null;
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null) Page.RegisterRequiresPostBack(this);
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Type, "date");
            w.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            w.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate.HasValue ? SelectedDate.Value.ToString("yyyy-MM-dd") : "");
            w.RenderBeginTag(HtmlTextWriterTag.Input);
            w.RenderEndTag();
        }
    }

    public partial class RadMediaPlayer : RadWebControl
    {
        public string Source { get; set; }
        public string Title { get; set; }

        protected override void Render(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            w.AddAttribute("controls", "controls");
            if (!string.IsNullOrEmpty(Source)) w.AddAttribute(HtmlTextWriterAttribute.Src, ResolveUrl(Source));
            w.RenderBeginTag("video");
            w.RenderEndTag();
        }
    }
}

namespace Telerik.Web.UI
{
    public partial class RadScheduler : RadWebControl
    {
    }
}
