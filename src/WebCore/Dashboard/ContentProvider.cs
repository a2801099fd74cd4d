using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Security.SSO;
using Telerik.Web.UI.Widgets;

namespace IXVEVO.PC.Web.UI.ContentProvider
{
	/// <summary>
	/// The project's documents: files kept in the installation's folder orchidtmp/ProjectDocs/&lt;domain&gt;_&lt;project&gt;.
	/// A document's url is its path in the project wall's explorer ("~/&lt;name&gt;").
	/// </summary>
	public class DocsManager
	{
		private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>
		{
			{ ".txt", "text/plain" }, { ".htm", "text/html" }, { ".html", "text/html" }, { ".xml", "text/xml" },
			{ ".pdf", "application/pdf" }, { ".zip", "application/zip" }, { ".png", "image/png" }, { ".jpg", "image/jpeg" }
		};

		public string SessionID { get; set; }

		private static string Folder
		{
			get
			{
				var context = AppContext.Current;
				var folder = Path.Combine(LocalInstallation.GetRootDirectoryPath(), "orchidtmp", "ProjectDocs", context.Domain + "_" + context.Project);
				Directory.CreateDirectory(folder);
				return folder;
			}
		}

		/// <summary>The document's file, or null when the url names none of the project's documents.</summary>
		private static string FileOf(string url)
		{
			var name = Path.GetFileName((url ?? "").Replace('\\', '/'));
			var file = Path.Combine(Folder, name);
			return name.Length > 0 && File.Exists(file) ? file : null;
		}

		public IList<string> GetNames()
		{
			return Directory.GetFiles(Folder).Select(Path.GetFileName).OrderBy(n => n).ToList();
		}

		/// <summary>The document's row (Name, MimeType, Size), or null.</summary>
		public DataRow GetItemRow(string url)
		{
			var file = FileOf(url);
			if (file == null)
				return null;
			var table = new DataTable();
			table.Columns.Add("Name");
			table.Columns.Add("MimeType");
			table.Columns.Add("Size", typeof(long));
			string mimeType;
			table.Rows.Add(Path.GetFileName(file), MimeTypes.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out mimeType) ? mimeType : "application/octet-stream", new FileInfo(file).Length);
			return table.Rows[0];
		}

		public byte[] GetContent(string url)
		{
			var file = FileOf(url);
			return file == null ? null : File.ReadAllBytes(file);
		}

		public void Store(string name, Stream content)
		{
			using (var file = File.Create(Path.Combine(Folder, Path.GetFileName(name))))
				content.CopyTo(file);
		}

		public void Delete(string url)
		{
			var file = FileOf(url);
			if (file != null)
				File.Delete(file);
		}
	}

	/// <summary>The project wall's file explorer's content: the project's documents, each read through FileBrowserContentHandler.ashx.</summary>
	public class ProjectWallDocsProvider : FileBrowserContentProvider
	{
		private readonly DocsManager _docs;

		public ProjectWallDocsProvider(HttpContext context, string[] viewPaths) : base(context, viewPaths)
		{
			_docs = new DocsManager { SessionID = IXVEVO.PC.Web.UI.UserSite.TypedSession.ExternalSessionID };
		}

		public override IList<FileItem> ResolveDirectory(string path)
		{
			return _docs.GetNames().Select(name => new FileItem(name, VirtualPathUtility.ToAbsolute("~/PCWeb/FileBrowserContentHandler.ashx") + "?path=" + HttpUtility.UrlEncode("~/" + name), "~/" + name, (long)_docs.GetItemRow(name)["Size"])).ToList();
		}

		public override string StoreFile(HttpPostedFile file, string path, string name)
		{
			_docs.Store(name, file.InputStream);
			return "~/" + name;
		}

		public override string DeleteFile(string path)
		{
			_docs.Delete(path);
			return string.Empty;
		}
	}
}
namespace IXVEVO.PC.Web.UI.UserSite.PAL
{
	public class PALPlanTree : System.Web.UI.UserControl
	{
	}
}
namespace IXVEVO.PC.Web.UI.UserSite.Downloads
{
	public class DownloadsControl : System.Web.UI.UserControl
	{
	}
}
