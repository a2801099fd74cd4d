// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Uploads: RadUpload and RadAsyncUpload render <input type="file" name="UniqueID$fileN"> fields; the form
// posts them (multipart) with the page and UploadedFiles / InvalidFiles read them from Request.Files,
// sorted by AllowedFileExtensions. AsyncUploadHandler is the base of .ashx handlers: it
// saves each posted file under the temporary folder, calls the overridable Process method and writes the
// result it returns as JSON. Progress areas and the progress context accept values and show nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class UploadedFile
    {
        private readonly HttpPostedFile _file;

        internal UploadedFile(HttpPostedFile file) { _file = file; }


        /// <summary>The name as the browser sent it (may include a client path).</summary>
        public string FileName { get { return _file.FileName; } }
        public string ContentType { get { return _file.ContentType; } }
        public long ContentLength { get { return _file.ContentLength; } }
        public Stream InputStream { get { return _file.InputStream; } }

        public string GetName() { return Path.GetFileName(FileName.Replace('\\', '/')); }
        public string GetExtension() { return Path.GetExtension(GetName()); }

        public void SaveAs(string fileName) { SaveAs(fileName, true); }

        public void SaveAs(string fileName, bool overwrite)
        {
            if (!overwrite && File.Exists(fileName)) throw new IOException("File exists: " + fileName);
            _file.SaveAs(fileName);
        }
    }

    public partial class UploadedFileCollection : List<UploadedFile> { }

    /// <summary>Shared by the upload controls: which posted files are theirs and which of them are valid.</summary>
    public abstract partial class RadUploadBase : RadWebControl
    {
        public string[] AllowedFileExtensions { get; set; } = new string[0];
        public string TemporaryFolder { get; set; }

        private IEnumerable<UploadedFile> Posted()
        {
            var files = Context == null ? null : Context.Request.Files;
            if (files == null) yield break;
            for (int i = 0; i < files.Count; i++)
                if (files.AllKeys[i] != null && files.AllKeys[i].StartsWith(UniqueID + "$file") && !string.IsNullOrEmpty(files[i].FileName))
                    yield return new UploadedFile(files[i]);
        }

        private bool IsValid(UploadedFile f)
        {
            return AllowedFileExtensions == null || AllowedFileExtensions.Length == 0
                || AllowedFileExtensions.Any(x => string.Equals(x.StartsWith(".") ? x : "." + x, f.GetExtension(), StringComparison.OrdinalIgnoreCase));
        }

        public UploadedFileCollection UploadedFiles { get { var c = new UploadedFileCollection(); c.AddRange(Posted().Where(IsValid)); return c; } }
        public UploadedFileCollection InvalidFiles { get { var c = new UploadedFileCollection(); c.AddRange(Posted().Where(f => !IsValid(f))); return c; } }

        protected int FileInputs { get; set; } = 1;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null && Page.Form != null) Page.Form.Enctype = "multipart/form-data";
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            for (int i = 0; i < Math.Max(1, FileInputs); i++)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Type, "file");
                w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$file" + i);
                if (AllowedFileExtensions != null && AllowedFileExtensions.Length > 0) w.AddAttribute("accept", string.Join(",", AllowedFileExtensions));
                if (!Enabled) w.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                w.RenderBeginTag(HtmlTextWriterTag.Input);
                w.RenderEndTag();
            }
        }
    }

    public partial class RadUpload : RadUploadBase
    {
    }

    public partial class RadAsyncUpload : RadUploadBase
    {
        public string HttpHandlerUrl { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (!string.IsNullOrEmpty(HttpHandlerUrl)) writer.AddAttribute("data-handler", ResolveClientUrl(HttpHandlerUrl));
        }
    }

    public partial interface IAsyncUploadConfiguration
    {
        string TempTargetFolder { get; set; }
    }

    public partial class AsyncUploadConfiguration : IAsyncUploadConfiguration
    {
        public string TempTargetFolder { get; set; }
    }

    public partial interface IAsyncUploadResult
    {
        string FileName { get; set; }
        long ContentLength { get; set; }
        string ContentType { get; set; }
    }

    public partial class AsyncUploadResult : IAsyncUploadResult
    {
        public string FileName { get; set; }
        public long ContentLength { get; set; }
        public string ContentType { get; set; }
    }

    /// <summary>
    /// Base of the upload handlers: each file posted to the handler is saved under the temporary folder
    /// (query "TemporaryFolder", else the system temp folder), then Process is called and its result written
    /// as a JSON array.
    /// </summary>
    public partial class AsyncUploadHandler : IHttpHandler
    {
        public virtual bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            var configuration = new AsyncUploadConfiguration
            {
                TempTargetFolder = context.Request.QueryString["TemporaryFolder"] ?? Path.GetTempPath()
            };
            Directory.CreateDirectory(configuration.TempTargetFolder);
            var results = new List<object>();
            for (int i = 0; i < context.Request.Files.Count; i++)
            {
                var file = new UploadedFile(context.Request.Files[i]);
                string tempFileName = Guid.NewGuid().ToString("N") + file.GetExtension();
                file.SaveAs(Path.Combine(configuration.TempTargetFolder, tempFileName));
                file.InputStream.Position = 0;
                results.Add(Process(file, context, configuration, tempFileName));
            }
            context.Response.ContentType = "application/json";
            context.Response.Write(new JavaScriptSerializer().Serialize(results));
        }

        protected virtual IAsyncUploadResult Process(UploadedFile file, HttpContext context, IAsyncUploadConfiguration configuration, string tempFileName)
        {
            return CreateDefaultUploadResult<AsyncUploadResult>(file);
        }

        protected T CreateDefaultUploadResult<T>(UploadedFile file) where T : IAsyncUploadResult, new()
        {
            return new T { FileName = file.GetName(), ContentLength = file.ContentLength, ContentType = file.ContentType };
        }
    }

    public partial class ProgressAreaLocalization
    {
        public string Uploaded { get; set; }
        public string UploadedFiles { get; set; }
        public string CurrentFileName { get; set; }
    }

    /// <summary>Shows progress while a long request runs; that needs client polling, so it renders nothing.</summary>
    public partial class RadProgressArea : RadWebControl
    {
        public System.Globalization.CultureInfo Culture { get; set; }
        public Upload.ProgressIndicators ProgressIndicators { get; set; } = Upload.ProgressIndicators.All;
        public ProgressAreaLocalization Localization { get; } = new ProgressAreaLocalization();
        protected override void Render(HtmlTextWriter writer) { }
    }

    public partial class RadProgressManager : Control
    {
        protected override void Render(HtmlTextWriter writer) { }
    }

    /// <summary>Progress values of the current request; kept for the request's life.</summary>
    public partial class RadProgressContext
    {
        public static RadProgressContext Current
        {
            get
            {
                var items = HttpContext.Current.Items;
                var c = items[typeof(RadProgressContext)] as RadProgressContext;
                if (c == null) items[typeof(RadProgressContext)] = c = new RadProgressContext();
                return c;
            }
        }

        public object PrimaryTotal { get; set; }
        public object PrimaryValue { get; set; }
        public object PrimaryPercent { get; set; }
        public object SecondaryTotal { get; set; }
        public object SecondaryValue { get; set; }
        public object SecondaryPercent { get; set; }
        public string CurrentOperationText { get; set; }
        public object Speed { get; set; }
        public object TimeEstimated { get; set; }
    }
}

namespace Telerik.Web.UI.Upload
{
    [Flags]
    public enum ProgressIndicators
    {
        None = 0, TotalProgressBar = 1, TotalProgress = 2, TotalProgressPercent = 4, RequestSize = 8, FilesCountBar = 16,
        FilesCount = 32, FilesCountPercent = 64, SelectedFilesCount = 128, CurrentFileName = 256, TimeElapsed = 512,
        TimeEstimated = 1024, TransferSpeed = 2048, All = 4095
    }
}
