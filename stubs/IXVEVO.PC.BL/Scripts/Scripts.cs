// Stand-in for the server's tests, test folders, scripts and their uploader: test-plan entries of Seed/testplan.json, script files of Seed/scripts.json and uploaded script zips, all kept in memory; nothing reaches a repository.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Ionic.Zip;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.TestFolders;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.ScriptUploader.Model;
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.PC.BL.StandIn
{
	public partial class TreeEntry
	{
		public string Description { get; set; }
	}

	public partial class ScriptRecord
	{
		public int Id { get; set; }
		public DateTime LastModified { get; set; }
		/// <summary>The script's files by name (seed scripts: text files).</summary>
		public Dictionary<string, string> Files { get; set; }
		/// <summary>The script's zip as uploaded.</summary>
		public byte[] Zip { get; set; }
	}

	public partial class ScriptsSeed
	{
		public List<ScriptRecord> Scripts = new List<ScriptRecord>();
		/// <summary>The scripts each test runs, by test id.</summary>
		public Dictionary<int, List<int>> TestScripts = new Dictionary<int, List<int>>();
	}

	public static partial class ScriptData
	{
		public static ScriptsSeed Data
		{
			get { return StandInData.Get<ScriptsSeed>("scripts"); }
		}

		public static ScriptRecord Find(int id)
		{
			return Data.Scripts.FirstOrDefault(s => s.Id == id);
		}

		/// <summary>The script's zip: as uploaded, or made from its files.</summary>
		public static byte[] Zip(ScriptRecord script)
		{
			if (script.Zip != null)
				return script.Zip;
			using (var zip = new ZipFile())
			using (var stream = new MemoryStream())
			{
				foreach (var file in script.Files ?? new Dictionary<string, string>())
					zip.AddEntry(file.Key, file.Value);
				zip.Save(stream);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// A folder's full path: the folder names from below the top entry (the test plan's hidden root) down to the
		/// folder, joined by '\'.
		/// </summary>
		public static string FullPath(int id)
		{
			var names = new List<string>();
			for (var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id); entry != null && entry.ParentId != 0; entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == entry.ParentId))
				names.Insert(0, entry.Name);
			return string.Join("\\", names);
		}

		public static ITest ToTest(TreeEntry entry)
		{
			var script = Find(entry.Id);
			object protocol = null;
			if (entry.Properties != null)
				entry.Properties.TryGetValue("ProtocolType", out protocol);
			object user = null;
			if (entry.Properties != null)
				entry.Properties.TryGetValue("VcUserName", out user);
			return new TestEntity
			{
				ID = entry.Id, Name = entry.Name, ProtocolType = protocol as string, Description = entry.Description,
				LastModified = script == null ? (DateTime?)null : script.LastModified,
				VcUserName = user as string, VcStatus = user == null ? null : BL.Versions.VcStatus.CheckedOut.ToString()
			};
		}
	}
}

namespace IXVEVO.PC.BL
{
	public static partial class BLRegistry
	{
		/// <summary>A new instance of the class of the stand-in that implements the named type, or null when no such type exists.</summary>
		public static object Resolve(string typeName)
		{
			var type = Type.GetType(typeName);
			return type == null ? null : StandInContainer.Resolve(type);
		}
	}

	/// <summary>Calls a business-layer object's Create, Get and Update by reflection, for callers that know it only by name.</summary>
	public static partial class EntityBLExtensions
	{
		public static object CreateEntity(this object bl, object entity)
		{
			return Call(bl, "Create", entity);
		}

		public static object GetEntity(this object bl, int id)
		{
			return Call(bl, "Get", id);
		}

		public static void UpdateEntity(this object bl, INamedEntity entity)
		{
			Call(bl, "Update", entity.ID, entity);
		}

		private static object Call(object bl, string method, params object[] args)
		{
			try
			{
				return bl.GetType().GetMethod(method).Invoke(bl, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}
	}
}

namespace IXVEVO.PC.BL.Api
{
	public partial interface INamedEntity
	{
		int ID { get; }
		string Name { get; set; }
	}

	public partial interface IHierarchicalEntity
	{
		int Parent { get; set; }
	}
}

namespace IXVEVO.PC.BL.Tree.Model
{
	public partial class Folder
	{
		public Folder()
		{
		}

		public Folder(string name, int id)
		{
			Name = name;
			ID = id;
		}
	}
}

namespace IXVEVO.PC.BL.Tests
{
	public partial interface ITest
	{
		int ID { get; }
		string Name { get; }
		string ProtocolType { get; }
		string VcStatus { get; }
		string Description { get; set; }
		DateTime? LastModified { get; }
		/// <summary>The user who has the test checked out, or null.</summary>
		string VcUserName { get; }
	}

	public partial class TestEntity : ITest
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public string ProtocolType { get; set; }
		public string VcStatus { get; set; }
		public string Description { get; set; }
		public DateTime? LastModified { get; set; }
		public string VcUserName { get; set; }
	}

	public partial interface ITestBL
	{
		ITest TryGet(int id);
		ITest Get(int id);
		void Update(int id, ITest test);
	}

	public partial class TestBL : ITestBL
	{
		public ITest TryGet(int id)
		{
			lock (StandInData.Sync)
			{
				var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id && !e.IsFolder);
				return entry == null ? null : ScriptData.ToTest(entry);
			}
		}

		public ITest Get(int id)
		{
			var test = TryGet(id);
			if (test == null)
				throw new RemoteExceptions.EntityNotFoundException(string.Format("Test {0} was not found.", id));
			return test;
		}

		/// <summary>Stores the test's description.</summary>
		public void Update(int id, ITest test)
		{
			lock (StandInData.Sync)
			{
				var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id && !e.IsFolder);
				if (entry == null)
					throw new RemoteExceptions.EntityNotFoundException(string.Format("Test {0} was not found.", id));
				entry.Description = test.Description;
			}
		}
	}
}

namespace IXVEVO.PC.BL.TestFolders
{
	public partial class Result<T>
	{
		public T Data { get; set; }
	}

	public partial interface ITestFolder : INamedEntity, IHierarchicalEntity
	{
	}

	public partial class TestFolder : ITestFolder
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public int Parent { get; set; }
	}

	public partial interface ITestFolderBL
	{
		int GetIdByFullPath(string fullPath);
		Result<string> GetFullPath(int id);
		ITestFolder Create(ITestFolder folder);
		ITestFolder Get(int id);
		void Update(int id, ITestFolder folder);
	}

	public partial class TestFolderBL : ITestFolderBL
	{
		/// <summary>The folder at that full path (see ScriptData.FullPath); an unknown path is an error.</summary>
		public int GetIdByFullPath(string fullPath)
		{
			lock (StandInData.Sync)
			{
				var folder = TestPlanData.Entries.FirstOrDefault(e => e.IsFolder && e.ParentId != 0 && string.Equals(ScriptData.FullPath(e.Id), fullPath.Trim('\\'), StringComparison.OrdinalIgnoreCase));
				if (folder == null)
					throw new RemoteExceptions.EntityNotFoundException(string.Format("There is no test folder '{0}'.", fullPath));
				return folder.Id;
			}
		}

		public Result<string> GetFullPath(int id)
		{
			lock (StandInData.Sync)
				return new Result<string> { Data = ScriptData.FullPath(id) };
		}

		public ITestFolder Create(ITestFolder folder)
		{
			var entry = new TreeEntry { Id = StandInData.NewId(), ParentId = folder.Parent, Name = folder.Name, Type = "test-folder" };
			lock (StandInData.Sync)
				TestPlanData.Entries.Add(entry);
			return new TestFolder { ID = entry.Id, Name = entry.Name, Parent = entry.ParentId };
		}

		public ITestFolder Get(int id)
		{
			lock (StandInData.Sync)
			{
				var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id && e.IsFolder);
				return entry == null ? null : new TestFolder { ID = entry.Id, Name = entry.Name, Parent = entry.ParentId };
			}
		}

		public void Update(int id, ITestFolder folder)
		{
			lock (StandInData.Sync)
			{
				var entry = TestPlanData.Entries.First(e => e.Id == id && e.IsFolder);
				entry.Name = folder.Name;
			}
		}
	}
}

namespace IXVEVO.PC.BL.Versions
{
	public enum VcStatus
	{
		Checkedin,
		CheckedOut
	}

	/// <summary>The business layer's name for the version-control helper (IXVEVO.PC.VcHelper).</summary>
	public static partial class VcHelper
	{
		public static bool IsVersioningEnabled()
		{
			return PC.VcHelper.IsVersioningEnabled();
		}

		public static bool IsCheckedOut(BL.Tests.ITest test)
		{
			return PC.VcHelper.IsCheckedOut(test);
		}

		public static bool IsCheckedOutByMe(BL.Tests.ITest test)
		{
			return PC.VcHelper.IsCheckedOutByMe(test);
		}
	}
}

namespace IXVEVO.PC
{
	public static partial class VcHelper
	{
		/// <summary>Version control is on for projects whose record says so (Seed/server.json "VersioningEnabled").</summary>
		public static bool IsVersioningEnabled()
		{
			var project = BL.StandIn.ProjectInfo.Current();
			return project != null && project.VersioningEnabled;
		}

		/// <summary>A test is checked out when a user holds it (test-plan property "VcUserName").</summary>
		public static bool IsCheckedOut(BL.Tests.ITest test)
		{
			return test != null && !string.IsNullOrEmpty(test.VcUserName);
		}

		public static bool IsCheckedOutByMe(BL.Tests.ITest test)
		{
			return IsCheckedOut(test) && Security.SSO.AppContext.Current != null
				&& string.Equals(test.VcUserName, Security.SSO.AppContext.Current.UserName, StringComparison.OrdinalIgnoreCase);
		}
	}
}

namespace IXVEVO.PC.BL.StandIn
{
	public partial class ProjectRecord
	{
		public bool VersioningEnabled { get; set; }
		public bool Limited { get; set; }
		public string VugenWorkingMode { get; set; }
	}

	public static partial class ProjectInfo
	{
		/// <summary>The signed-in project's record.</summary>
		public static ProjectRecord Current()
		{
			var context = AppContext.Current;
			lock (StandInData.Sync)
				return context == null ? null : ServerData.Data.Projects.FirstOrDefault(p => p.Domain == context.Domain && p.Name == context.Project);
		}
	}
}

namespace IXVEVO.PC.BL.Metadata
{
	public partial class EntityCapabilities
	{
		public bool SupportsVC { get; set; }
	}

	public partial interface IMetadataBL
	{
		EntityCapabilities GetCapabilities(string entityType);
	}

	public partial class MetadataBL : IMetadataBL
	{
		/// <summary>Tests, test folders aside, are the entities kept under version control.</summary>
		public EntityCapabilities GetCapabilities(string entityType)
		{
			return new EntityCapabilities { SupportsVC = entityType == "test" };
		}
	}
}

namespace IXVEVO.PC.BL.Projects
{
	public partial interface IProject
	{
		string VugenWorkingMode { get; }
	}

	public partial class Project : IProject
	{
		public string VugenWorkingMode { get; set; }
	}

	public partial interface IProjectBL
	{
		IProject GetCurrent();
	}

	public partial class ProjectBL : IProjectBL
	{
		public IProject GetCurrent()
		{
			var record = StandIn.ProjectInfo.Current();
			return record == null ? new Project() : new Project { ID = record.Id, VugenWorkingMode = record.VugenWorkingMode };
		}
	}
}

namespace IXVEVO.PC.Security.Common.Utils
{
	public static partial class LimitedProjectsUtility
	{
		public static bool IsLimitedProject()
		{
			var project = BL.StandIn.ProjectInfo.Current();
			return project != null && project.Limited;
		}
	}
}

namespace IXVEVO.PC.Security.SSO
{
	/// <summary>Issues sign-on tokens for the server's integrations: a new token for the user each time.</summary>
	public partial class SSOWrapper
	{
		public enum Integration
		{
			PCSUserSite,
			SIS23,
			QCJSSO
		}

		public static readonly SSOWrapper Instance = new SSOWrapper();

		public string CreateToken(Integration integration, string userName)
		{
			return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(integration + ":" + userName + ":" + Guid.NewGuid().ToString("N")));
		}
	}
}

namespace IXVEVO.PC.FileUtils
{
	public partial class ZipHelper
	{
		public void UnZipDirectory(string zipPath, string targetDirectory)
		{
			using (var zip = ZipFile.Read(zipPath))
				zip.ExtractAll(targetDirectory, ExtractExistingFileAction.OverwriteSilently);
		}
	}
}

namespace IXVEVO.PC.ScriptUploader.Model
{
	public partial class ScriptUploaderSettings
	{
		public enum TestExistUploadOption
		{
			Skip,
			Overwrite,
			Rename
		}

		public string QcURL { get; set; }
		public string Domain { get; set; }
		public string Project { get; set; }
		public string UploadFolderName { get; set; }
		public bool KeepCheckedOut { get; set; }
		public string SourceFolderName { get; set; }
		public bool ConnectUsingSSO { get; set; }
		public string SSO { get; set; }
		public TestExistUploadOption TestExistOption { get; set; }
	}

	public partial class ScriptUploadReport
	{
		public enum ScriptUploadStatusEnum
		{
			UploadedSouccessfully,
			OverwrittenScriptSouccessfully,
			RenamedSuccsessfully,
			AlreadyExists,
			Error,
			// the data-set upload's outcomes
			Success,
			Warning,
			NameChanged,
			SameNameFailure,
			UploadError
		}

		public bool Succeeded { get; set; }
		public ScriptUploadStatusEnum UploadStatus { get; set; }
		public string UploadStatusDescription { get; set; }
		public string NewScriptName { get; set; }
	}
}

namespace IXVEVO.PC.ScriptUploader.Rest
{
	/// <summary>Reads and writes the metadata file (ScriptUploadMetadata.xml) that describes an uploaded script.</summary>
	public static partial class RestScriptUploader
	{
		public const string MetadataFileName = "ScriptUploadMetadata.xml";

		public static bool IsMetadataExists(string zipPath)
		{
			using (var zip = ZipFile.Read(zipPath))
				return zip.ContainsEntry(MetadataFileName);
		}

		public static bool IsMetadataValid(string zipPath)
		{
			using (var zip = ZipFile.Read(zipPath))
			using (var stream = new MemoryStream())
			{
				zip[MetadataFileName].Extract(stream);
				stream.Position = 0;
				try
				{
					return XDocument.Load(stream).Root.Element("ProtocolType") != null;
				}
				catch (System.Xml.XmlException)
				{
					return false;
				}
			}
		}

		/// <summary>A zip that holds a script the server runs: a VuGen script (.usr) or a JMeter test plan (.jmx).</summary>
		public static bool IsZippedVugenScript(string zipPath, string password)
		{
			using (var zip = ZipFile.Read(zipPath))
				return zip.Any(e => e.FileName.EndsWith(".usr", StringComparison.OrdinalIgnoreCase) || e.FileName.EndsWith(".jmx", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Writes the metadata of the script file into the folder: a .jmx is a JMeter test plan, a .usr names its
		/// protocol in the "Type=" line of its [General] section. Returns the metadata file's path.
		/// </summary>
		public static string CreateMetadata(string scriptFile, string folder, bool runtimeOnly, string protocolsFolder)
		{
			string protocol = "JMETER";
			if (!scriptFile.EndsWith(".jmx", StringComparison.OrdinalIgnoreCase))
			{
				var type = File.ReadAllLines(scriptFile).SkipWhile(l => l.Trim() != "[General]").Skip(1).TakeWhile(l => !l.StartsWith("["))
					.FirstOrDefault(l => l.StartsWith("Type="));
				protocol = type == null ? "VuGen" : type.Substring(5).Trim();
			}
			var path = Path.Combine(folder, MetadataFileName);
			new XDocument(new XElement("ScriptUploadMetadata", new XElement("ProtocolType", protocol), new XElement("RunTimeOnly", runtimeOnly))).Save(path);
			return path;
		}

		internal static string ProtocolType(string zipPath, string metadataPath)
		{
			if (metadataPath != null)
				return (string)XDocument.Load(metadataPath).Root.Element("ProtocolType");
			using (var zip = ZipFile.Read(zipPath))
			using (var stream = new MemoryStream())
			{
				zip[MetadataFileName].Extract(stream);
				stream.Position = 0;
				return (string)XDocument.Load(stream).Root.Element("ProtocolType");
			}
		}
	}
}

namespace IXVEVO.PC.ScriptUploader
{
	/// <summary>Stores an uploaded script zip as a script of a test-plan folder.</summary>
	public partial class ScriptUploader
	{
		/// <summary>
		/// The script is named after the zip. When the folder holds a test of that name, Overwrite replaces its zip,
		/// Rename stores the script under the first free name "name_n", and Skip stores nothing.
		/// </summary>
		public ScriptUploadReport UploadScriptOverRest(string zipPath, string metadataPath, int folderId, string userName,
			ScriptUploaderSettings.TestExistUploadOption option, bool runtimeOnly, bool keepCheckedOut)
		{
			var name = Path.GetFileNameWithoutExtension(zipPath);
			var bytes = File.ReadAllBytes(zipPath);
			var protocol = Rest.RestScriptUploader.ProtocolType(zipPath, metadataPath);
			lock (StandInData.Sync)
			{
				var siblings = TestPlanData.Entries.Where(e => e.ParentId == folderId && !e.IsFolder).ToList();
				var existing = siblings.FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
				var report = new ScriptUploadReport { Succeeded = true, UploadStatus = ScriptUploadReport.ScriptUploadStatusEnum.UploadedSouccessfully };
				if (existing != null)
				{
					switch (option)
					{
						case ScriptUploaderSettings.TestExistUploadOption.Overwrite:
							Store(existing, bytes, protocol);
							report.UploadStatus = ScriptUploadReport.ScriptUploadStatusEnum.OverwrittenScriptSouccessfully;
							return report;
						case ScriptUploaderSettings.TestExistUploadOption.Rename:
							var n = 1;
							while (siblings.Any(e => string.Equals(e.Name, name + "_" + n, StringComparison.OrdinalIgnoreCase)))
								n++;
							name = name + "_" + n;
							report.UploadStatus = ScriptUploadReport.ScriptUploadStatusEnum.RenamedSuccsessfully;
							report.NewScriptName = name;
							break;
						default:
							return new ScriptUploadReport { Succeeded = false, UploadStatus = ScriptUploadReport.ScriptUploadStatusEnum.AlreadyExists };
					}
				}
				var entry = new TreeEntry { Id = StandInData.NewId(), ParentId = folderId, Name = name, Type = protocol == "JMETER" ? "JMETER-TEST" : "DB-TEST", Properties = new Dictionary<string, object>() };
				TestPlanData.Entries.Add(entry);
				Store(entry, bytes, protocol);
				return report;
			}
		}

		private static void Store(TreeEntry entry, byte[] zip, string protocol)
		{
			if (entry.Properties == null)
				entry.Properties = new Dictionary<string, object>();
			entry.Properties["ProtocolType"] = protocol;
			var script = ScriptData.Find(entry.Id);
			if (script == null)
				ScriptData.Data.Scripts.Add(script = new ScriptRecord { Id = entry.Id });
			script.Zip = zip;
			script.Files = null;
			script.LastModified = DateTime.Now;
		}
	}
}
