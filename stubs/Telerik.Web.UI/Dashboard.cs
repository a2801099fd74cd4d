// Stand-in for the Telerik controls of the dashboard's views. Rotator and tree list: data-bound lists that render their
// ItemTemplate once per data item (the tree list first raises ItemCreated for its header item). Date picker: <input type="date" name="UniqueID">, its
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

namespace Telerik.Web.UI
{
    /// <summary>A data item of a rotator or tree list: the template's naming container.</summary>
    public partial class RadDataBoundItem : Control, INamingContainer, IDataItemContainer
    {
        public RadDataBoundItem(object dataItem, int index)
        {
            DataItem = dataItem;
            DataItemIndex = index;
        }

        public object DataItem { get; private set; }
        public int DataItemIndex { get; private set; }
        public int DisplayIndex { get { return DataItemIndex; } }
    }

    /// <summary>Renders its ItemTemplate for each item of its data source, one under the other.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public partial class RadRotator : RadWebControl, INamingContainer
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadDataBoundItem))]
        public ITemplate ItemTemplate { get; set; }
        public object DataSource { get; set; }
        public Unit ItemHeight { get; set; }
        public Unit ItemWidth { get; set; }

        public override void DataBind()
        {
            Controls.Clear();
            var index = 0;
            foreach (var dataItem in (DataSource as IEnumerable) ?? new object[0])
            {
                var item = new RadDataBoundItem(dataItem, index++);
                if (ItemTemplate != null) ItemTemplate.InstantiateIn(item);
                Controls.Add(item);
                item.DataBind();
            }
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            w.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (Control item in Controls)
            {
                w.RenderBeginTag(HtmlTextWriterTag.Li);
                item.RenderControl(w);
                w.RenderEndTag();
            }
            w.RenderEndTag();
        }
    }

    public partial class TreeListItem : RadDataBoundItem
    {
        public TreeListItem(object dataItem, int index) : base(dataItem, index) { }
    }

    public partial class TreeListHeaderItem : TreeListItem
    {
        public TreeListHeaderItem() : base(null, -1) { }
    }

    public partial class TreeListDataItem : TreeListItem
    {
        public TreeListDataItem(object dataItem, int index) : base(dataItem, index) { }
    }

    public partial class TreeListItemCreatedEventArgs : EventArgs
    {
        public TreeListItemCreatedEventArgs(TreeListItem item) { Item = item; }
        public TreeListItem Item { get; private set; }
    }

    public delegate void TreeListItemCreatedEventHandler(object sender, TreeListItemCreatedEventArgs e);

    /// <summary>A header row (HeaderTemplate) and a row per data item (ItemTemplate), in the data source's order.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public partial class RadTreeList : RadWebControl, INamingContainer
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(TreeListItem))]
        public ITemplate HeaderTemplate { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(TreeListItem))]
        public ITemplate ItemTemplate { get; set; }
        public object DataSource { get; set; }
        public string DataKeyNames { get; set; }
        public string ParentDataKeyNames { get; set; }
        public event TreeListItemCreatedEventHandler ItemCreated;

        public override void DataBind()
        {
            Controls.Clear();
            Add(new TreeListHeaderItem(), HeaderTemplate);
            var index = 0;
            foreach (var dataItem in (DataSource as IEnumerable) ?? new object[0])
                Add(new TreeListDataItem(dataItem, index++), ItemTemplate);
        }

        private void Add(TreeListItem item, ITemplate template)
        {
            if (template != null) template.InstantiateIn(item);
            Controls.Add(item);
            ItemCreated?.Invoke(this, new TreeListItemCreatedEventArgs(item));
            item.DataBind();
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            foreach (Control item in Controls)
            {
                if (!item.Visible) continue;
                w.RenderBeginTag(HtmlTextWriterTag.Div);
                item.RenderControl(w);
                w.RenderEndTag();
            }
        }
    }
}

namespace Telerik.Web.UI.Widgets
{
    /// <summary>A file the file explorer lists: its name, the address it is read from, its path in the explorer.</summary>
    public partial class FileItem
    {
        public FileItem(string name, string url, string path, long length)
        {
            Name = name; Url = url; Path = path; Length = length;
        }
        public string Name { get; private set; }
        public string Url { get; private set; }
        public string Path { get; private set; }
        public long Length { get; private set; }
    }

    /// <summary>Where a file explorer's files come from: the explorer lists, stores and deletes them through it.</summary>
    public abstract partial class FileBrowserContentProvider
    {
        protected FileBrowserContentProvider(System.Web.HttpContext context, string[] viewPaths)
        {
            Context = context;
            ViewPaths = viewPaths;
        }
        protected System.Web.HttpContext Context { get; private set; }
        public string[] ViewPaths { get; private set; }
        public abstract IList<FileItem> ResolveDirectory(string path);
        public abstract string StoreFile(System.Web.HttpPostedFile file, string path, string name);
        public abstract string DeleteFile(string path);
    }
}

namespace Telerik.Web.UI
{
    public partial class FileManagerDialogConfiguration
    {
        public string[] ViewPaths { get; set; }
        public string[] UploadPaths { get; set; }
        public string[] DeletePaths { get; set; }
        public string ContentProviderTypeName { get; set; }
    }

    /// <summary>
    /// Lists the files of its first view path, each a link to the file's address and a delete link (postback
    /// argument "Delete:&lt;path&gt;"), and an upload field (&lt;input type="file" name="UniqueID$upload"&gt;) whose posted
    /// file is stored in the first upload path.
    /// </summary>
    public partial class RadFileExplorer : RadWebControl, IPostBackEventHandler
    {
        private readonly FileManagerDialogConfiguration _configuration = new FileManagerDialogConfiguration();

        public FileManagerDialogConfiguration Configuration { get { return _configuration; } }

        private Widgets.FileBrowserContentProvider Provider
        {
            get
            {
                var type = Type.GetType(Configuration.ContentProviderTypeName, true);
                return (Widgets.FileBrowserContentProvider)Activator.CreateInstance(type, Context, Configuration.ViewPaths ?? new string[0]);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var file = Page != null && Page.IsPostBack ? Context.Request.Files[UniqueID + "$upload"] : null;
            if (file != null && file.ContentLength > 0 && Configuration.UploadPaths != null && Configuration.UploadPaths.Length > 0)
                Provider.StoreFile(file, Configuration.UploadPaths[0], System.IO.Path.GetFileName(file.FileName));
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument != null && eventArgument.StartsWith("Delete:") && Configuration.DeletePaths != null && Configuration.DeletePaths.Length > 0)
                Provider.DeleteFile(eventArgument.Substring("Delete:".Length));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null && Page.Form != null) Page.Form.Enctype = "multipart/form-data";
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            w.RenderBeginTag(HtmlTextWriterTag.Ul);
            if (Configuration.ViewPaths != null && Configuration.ViewPaths.Length > 0 && !string.IsNullOrEmpty(Configuration.ContentProviderTypeName))
                foreach (var file in Provider.ResolveDirectory(Configuration.ViewPaths[0]))
                {
                    w.RenderBeginTag(HtmlTextWriterTag.Li);
                    w.AddAttribute(HtmlTextWriterAttribute.Href, file.Url);
                    w.RenderBeginTag(HtmlTextWriterTag.A);
                    w.WriteEncodedText(file.Name);
                    w.RenderEndTag();
                    w.Write(" ");
                    w.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, "Delete:" + file.Path));
                    w.RenderBeginTag(HtmlTextWriterTag.A);
                    w.Write("Delete");
                    w.RenderEndTag();
                    w.RenderEndTag();
                }
            w.RenderEndTag();
            w.AddAttribute(HtmlTextWriterAttribute.Type, "file");
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$upload");
            w.RenderBeginTag(HtmlTextWriterTag.Input);
            w.RenderEndTag();
        }
    }
}

namespace Telerik.Web.UI
{
    [Flags]
    public enum EditModes { Design = 1, Html = 2, Preview = 4, All = 7 }

    public enum EditorToolbarMode { Default, Floating, PageTop, ShowOnFocus, RibbonBar }

    public partial class RadEditor
    {
        /// <summary>The editor's modes; in Preview alone the content is shown, not edited.</summary>
        public EditModes EditModes
        {
            get { return ViewState["EditModes"] as EditModes? ?? EditModes.All; }
            set { ViewState["EditModes"] = value; }
        }

        public EditorToolbarMode ToolbarMode { get; set; }
        public string ToolsFile { get; set; }
    }
}
