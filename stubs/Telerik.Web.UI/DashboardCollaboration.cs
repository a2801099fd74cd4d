// Stand-in for the Telerik controls of the dashboard's collaboration views. Rotator: a list of its ItemTemplate per data
// item. Tree list: a table of its template columns, each item below its parent (DataKeyNames / ParentDataKeyNames), with
// a header row that ItemCreated may hide. File explorer: lists the files of its content provider's first view path with
// links to their urls; a file posted in "<UniqueID>$file" with the button "<UniqueID>$upload" is stored, and
// __doPostBack('<UniqueID>', 'delete:<path>') deletes one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    [Flags]
    public enum EditModes
    {
        Design = 1,
        Html = 2,
        Preview = 4,
        All = 7
    }

    public enum EditorToolbarMode
    {
        Default,
        ShowOnFocus
    }

    public partial class RadEditor
    {
        public string ToolsFile { get; set; }
        public EditorToolbarMode ToolbarMode { get; set; }

        /// <summary>Kept across postbacks: the view sets it on the first load only.</summary>
        public EditModes EditModes
        {
            get { return (EditModes)(ViewState["EditModes"] ?? EditModes.All); }
            set { ViewState["EditModes"] = value; }
        }
    }

    /// <summary>One data item of a rotator.</summary>
    public partial class RadRotatorItem : WebControl, IDataItemContainer
    {
        public RadRotatorItem(object dataItem, int index) : base(HtmlTextWriterTag.Li)
        {
            DataItem = dataItem;
            DataItemIndex = index;
        }

        public object DataItem { get; private set; }
        public int DataItemIndex { get; private set; }
        public int DisplayIndex { get { return DataItemIndex; } }
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadRotator : RadWebControl, INamingContainer
    {
        public object DataSource { get; set; }
        public string DataSourceID { get; set; }
        public Unit ItemHeight { get; set; }
        public Unit ItemWidth { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RadRotatorItem)), Browsable(false)]
        public ITemplate ItemTemplate { get; set; }

        public override void DataBind()
        {
            Controls.Clear();
            var data = DataSource as IEnumerable;
            if (data == null && !string.IsNullOrEmpty(DataSourceID))
            {
                var source = NamingContainer.FindControl(DataSourceID) as IDataSource;
                if (source != null)
                    source.GetView("").Select(DataSourceSelectArguments.Empty, result => data = result);
            }
            var index = 0;
            foreach (var dataItem in data ?? new object[0])
            {
                var item = new RadRotatorItem(dataItem, index++);
                if (ItemTemplate != null)
                    ItemTemplate.InstantiateIn(item);
                Controls.Add(item);
                item.DataBind();
            }
        }

        /// <summary>A rotator on a data source control binds itself.</summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!string.IsNullOrEmpty(DataSourceID))
                DataBind();
        }

        /// <summary>
        /// The items render as a plain list with no scrolling or automatic rotation, unlike
        /// Telerik's rotator, which moves through its items in the browser.
        /// </summary>
        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Ul; } }
    }

    public partial class TreeListItem : TableRow, IDataItemContainer
    {
        public object DataItem { get; internal set; }
        public int DataItemIndex { get; internal set; }
        public int DisplayIndex { get { return DataItemIndex; } }
        /// <summary>How deep below a root item the item stands.</summary>
        public int HierarchyLevel { get; internal set; }
    }

    public partial class TreeListHeaderItem : TreeListItem { }

    public partial class TreeListDataItem : TreeListItem { }

    public partial class TreeListItemCreatedEventArgs : EventArgs
    {
        public TreeListItemCreatedEventArgs(TreeListItem item) { Item = item; }
        public TreeListItem Item { get; private set; }
    }

    public delegate void TreeListItemCreatedEventHandler(object sender, TreeListItemCreatedEventArgs e);

    public partial class TreeListTemplateColumn
    {
        public string HeaderText { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(TreeListItem)), Browsable(false)]
        public ITemplate ItemTemplate { get; set; }
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadTreeList : RadWebControl, INamingContainer
    {
        private readonly List<TreeListTemplateColumn> _columns = new List<TreeListTemplateColumn>();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<TreeListTemplateColumn> Columns { get { return _columns; } }

        public string[] DataKeyNames { get; set; }
        public string[] ParentDataKeyNames { get; set; }
        public object DataSource { get; set; }
        public event TreeListItemCreatedEventHandler ItemCreated;

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Table; } }

        public override void DataBind()
        {
            Controls.Clear();
            var header = new TreeListHeaderItem();
            foreach (var column in _columns)
                header.Cells.Add(new TableHeaderCell { Text = HttpUtility.HtmlEncode(column.HeaderText ?? "") });
            Add(header, null);

            var items = (DataSource as IEnumerable ?? new object[0]).Cast<object>().ToList();
            var keys = items.Select(i => Key(i, DataKeyNames)).ToList();
            // Roots are the items whose parent is not among the items; each is followed by its children.
            foreach (var root in items.Where(i => !keys.Contains(Key(i, ParentDataKeyNames))).ToList())
                AddWithChildren(root, items, 0);
        }

        private void AddWithChildren(object dataItem, List<object> items, int level)
        {
            var row = new TreeListDataItem { DataItem = dataItem, DataItemIndex = Controls.Count - 1, HierarchyLevel = level };
            foreach (var column in _columns)
            {
                var cell = new TableCell();
                if (column.ItemTemplate != null)
                    column.ItemTemplate.InstantiateIn(cell);
                row.Cells.Add(cell);
            }
            // Every item is always shown expanded, with its depth shown only as 20px of left
            // padding per level (level 2 gets 40px). There are no expand or collapse buttons,
            // which Telerik's tree list renders.
            if (row.Cells.Count > 0)
                row.Cells[0].Style["padding-left"] = (level * 20) + "px";
            Add(row, dataItem);
            var key = Key(dataItem, DataKeyNames);
            foreach (var child in items.Where(i => key != null && Equals(Key(i, ParentDataKeyNames), key)).ToList())
                AddWithChildren(child, items, level + 1);
        }

        private void Add(TreeListItem item, object dataItem)
        {
            Controls.Add(item);
            if (ItemCreated != null)
                ItemCreated(this, new TreeListItemCreatedEventArgs(item));
            if (dataItem != null)
                item.DataBind();
        }

        private static object Key(object dataItem, string[] names)
        {
            return names == null || names.Length == 0 ? null : DataBinder.Eval(dataItem, names[0]);
        }
    }

    /// <summary>A file or folder of a file explorer.</summary>
    public partial class FileBrowserItem
    {
        public string Name { get; set; }
        /// <summary>The path the content provider knows the item by.</summary>
        public string Path { get; set; }
        /// <summary>Where the browser gets the file.</summary>
        public string Url { get; set; }
        public long Length { get; set; }
    }

    public partial class DirectoryItem : FileBrowserItem
    {
        public DirectoryItem()
        {
            Files = new List<FileBrowserItem>();
        }

        public List<FileBrowserItem> Files { get; set; }
    }

    /// <summary>Where a file explorer reads, stores and deletes its files.</summary>
    public abstract partial class FileBrowserContentProvider
    {
        protected FileBrowserContentProvider(HttpContext context, string[] viewPaths, string[] uploadPaths, string[] deletePaths)
        {
            Context = context;
            ViewPaths = viewPaths;
            UploadPaths = uploadPaths;
            DeletePaths = deletePaths;
        }

        protected HttpContext Context { get; private set; }
        public string[] ViewPaths { get; private set; }
        public string[] UploadPaths { get; private set; }
        public string[] DeletePaths { get; private set; }

        public abstract DirectoryItem ResolveDirectory(string path);
        /// <summary>Stores the file in the folder and gives its path.</summary>
        public abstract string StoreFile(UploadedFile file, string path, string name);
        /// <summary>Deletes the file; gives an error text, or an empty one.</summary>
        public abstract string DeleteFile(string path);
    }

    public partial class FileManagerDialogConfiguration
    {
        public string[] ViewPaths { get; set; }
        public string[] UploadPaths { get; set; }
        public string[] DeletePaths { get; set; }
        /// <summary>The assembly-qualified name of the FileBrowserContentProvider.</summary>
        public string ContentProviderTypeName { get; set; }
    }

    public partial class RadFileExplorer : RadWebControl, IPostBackEventHandler, INamingContainer
    {
        private readonly FileManagerDialogConfiguration _configuration = new FileManagerDialogConfiguration();

        public FileManagerDialogConfiguration Configuration { get { return _configuration; } }

        public string Message { get; private set; }

        private FileBrowserContentProvider Provider
        {
            get
            {
                return (FileBrowserContentProvider)Activator.CreateInstance(Type.GetType(Configuration.ContentProviderTypeName, true),
                    Context, Configuration.ViewPaths, Configuration.UploadPaths, Configuration.DeletePaths);
            }
        }

        private string RootPath { get { return Configuration.ViewPaths.FirstOrDefault() ?? "~/"; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var file = Page.IsPostBack && Page.Request.Form[UniqueID + "$upload"] != null ? Page.Request.Files[UniqueID + "$file"] : null;
            if (file != null && file.ContentLength > 0 && Configuration.UploadPaths != null && Configuration.UploadPaths.Contains(RootPath))
            {
                var uploaded = new UploadedFile(file);
                Provider.StoreFile(uploaded, RootPath, uploaded.GetName());
            }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument != null && eventArgument.StartsWith("delete:") && Configuration.DeletePaths != null && Configuration.DeletePaths.Contains(RootPath))
                Message = Provider.DeleteFile(eventArgument.Substring("delete:".Length));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page.Form != null)
                Page.Form.Enctype = "multipart/form-data";
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(Message))
                w.Write("<p>{0}</p>", HttpUtility.HtmlEncode(Message));
            w.RenderBeginTag(HtmlTextWriterTag.Ul);
            // Only the files directly under the first view path are listed, with no folder tree or
            // subfolder navigation, unlike Telerik's file explorer, which shows a tree of folders
            // beside the file list.
            foreach (var item in Provider.ResolveDirectory(RootPath).Files)
            {
                w.RenderBeginTag(HtmlTextWriterTag.Li);
                w.Write("<a href=\"{0}\" target=\"_blank\">{1}</a> ({2} bytes) ", HttpUtility.HtmlAttributeEncode(item.Url), HttpUtility.HtmlEncode(item.Name), item.Length);
                w.Write("<a href=\"{0}\">Delete</a>", HttpUtility.HtmlAttributeEncode(PostBackHref("delete:" + item.Path)));
                w.RenderEndTag();
            }
            w.RenderEndTag();
            w.Write("<input type=\"file\" name=\"{0}$file\" /><input type=\"submit\" name=\"{0}$upload\" value=\"Upload\" />", UniqueID);
        }
    }
}
