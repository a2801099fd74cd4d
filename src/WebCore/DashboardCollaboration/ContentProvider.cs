using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Configuration;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.ContentProvider
{
	/// <summary>
	/// The documents of the session's project: files kept in the installation's folder
	/// orchidtmp/ProjectDocuments/&lt;domain&gt;/&lt;project&gt;. A document's path is "~/" and its name.
	/// </summary>
	public partial class DocsManager
	{
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(DocsManager));
		public const string RootPath = "~/";

		/// <summary>The session of the server the documents are read and changed for.</summary>
		public string SessionID { get; set; }

		private static string Folder
		{
			get
			{
				var context = IXVEVO.PC.Security.SSO.AppContext.Current;
				var folder = Path.Combine(LocalInstallation.GetRootDirectoryPath(), "orchidtmp", "ProjectDocuments", context.Domain, context.Project);
				Directory.CreateDirectory(folder);
				return folder;
			}
		}

		/// <summary>The file of the path, or null when the path names no file of the project's documents.</summary>
		private static string FileOf(string path)
		{
			if (string.IsNullOrEmpty(path) || !path.StartsWith(RootPath))
				return null;
			var name = path.Substring(RootPath.Length);
			if (name.Length == 0 || name != Path.GetFileName(name))
				return null;
			var file = Path.Combine(Folder, name);
			return File.Exists(file) ? file : null;
		}

		private static DataTable NewTable()
		{
			var table = new DataTable("Items");
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Path", typeof(string));
			table.Columns.Add("MimeType", typeof(string));
			table.Columns.Add("Size", typeof(long));
			return table;
		}

		private static DataRow AddRow(DataTable table, string file)
		{
			var name = Path.GetFileName(file);
			return table.Rows.Add(name, RootPath + name, MimeMapping.GetMimeMapping(name), new FileInfo(file).Length);
		}

		/// <summary>The document's row (Name, Path, MimeType, Size), or null.</summary>
		public DataRow GetItemRow(string path)
		{
			var file = FileOf(path);
			return file == null ? null : AddRow(NewTable(), file);
		}

		public byte[] GetContent(string path)
		{
			var file = FileOf(path);
			return file == null ? null : File.ReadAllBytes(file);
		}

		/// <summary>The documents of the folder, by name.</summary>
		public DataTable GetItems(string folderPath)
		{
			var table = NewTable();
			if (folderPath == RootPath)
				foreach (var file in Directory.GetFiles(Folder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
					AddRow(table, file);
			return table;
		}

		/// <summary>Stores the document under its name in the folder (replacing one of that name) and gives its path.</summary>
		public string StoreContent(string folderPath, string name, Stream content)
		{
			name = Path.GetFileName(name);
			if (folderPath != RootPath || string.IsNullOrEmpty(name))
				return null;
			using (var file = File.Create(Path.Combine(Folder, name)))
				content.CopyTo(file);
			_logger.Info(string.Format("Stored the project document {0}", name));
			return RootPath + name;
		}

		/// <summary>Deletes the document; gives an error text, or an empty one.</summary>
		public string Delete(string path)
		{
			var file = FileOf(path);
			if (file == null)
				return string.Format("The document {0} was not found.", path);
			File.Delete(file);
			_logger.Info(string.Format("Deleted the project document {0}", path));
			return string.Empty;
		}
	}

	/// <summary>The project wall's documents for the file explorer: each file is read through FileBrowserContentHandler.ashx.</summary>
	public partial class ProjectWallDocsProvider : FileBrowserContentProvider
	{
		private readonly DocsManager _docsManager;

		public ProjectWallDocsProvider(HttpContext context, string[] viewPaths, string[] uploadPaths, string[] deletePaths)
			: base(context, viewPaths, uploadPaths, deletePaths)
		{
			_docsManager = new DocsManager { SessionID = UserSite.TypedSession.ExternalSessionID };
		}

		public override DirectoryItem ResolveDirectory(string path)
		{
			var directory = new DirectoryItem { Name = path, Path = path };
			foreach (DataRow row in _docsManager.GetItems(path).Rows)
			{
				directory.Files.Add(new FileBrowserItem
				{
					Name = (string)row["Name"],
					Path = (string)row["Path"],
					Length = (long)row["Size"],
					Url = VirtualPathUtility.ToAbsolute("~/PCWeb/FileBrowserContentHandler.ashx") + "?path=" + HttpUtility.UrlEncode((string)row["Path"])
				});
			}
			return directory;
		}

		public override string StoreFile(UploadedFile file, string path, string name)
		{
			return _docsManager.StoreContent(path, name, file.InputStream);
		}

		public override string DeleteFile(string path)
		{
			return _docsManager.Delete(path);
		}
	}
}
