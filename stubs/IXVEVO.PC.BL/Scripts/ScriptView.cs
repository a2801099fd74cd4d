// Stand-in for the server's script views: a script's zip unpacked into the session's temp folder for reading and download, the tests that run a script, and the presenters that hand them to the pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Common.Configuration;

namespace IXVEVO.PC.Web.LoadTest
{
	[Serializable]
	public partial class ScriptMissingContentException : Exception
	{
		public ScriptMissingContentException(string message) : base(message) { }
	}

	/// <summary>
	/// A script's files in &lt;root&gt;/orchidtmp/TempFiles/&lt;session&gt;/Script_&lt;id&gt;: the zip, and once a file of it is
	/// asked for, its files unpacked beside it. A .usr names its actions in its [Actions] section ("name=file") and
	/// its other files in [ExtraFiles].
	/// </summary>
	public partial class ScriptLogicManager
	{
		private readonly int _scriptId;
		private readonly string _folder;
		private readonly string _name;
		private string _scriptFolder;

		/// <summary>showAllScripts: the server's choice of which of a test's scripts to show; a script id names one here.</summary>
		public ScriptLogicManager(int scriptId, string sessionId, int? version, bool showAllScripts, string name = "")
		{
			_scriptId = scriptId;
			_name = name ?? "";
			_folder = Path.Combine(LocalInstallation.GetRootDirectoryPath(), "orchidtmp", "TempFiles", sessionId, "Script_" + scriptId);
		}

		public string GetScriptLocalZipPath()
		{
			byte[] zip;
			lock (StandInData.Sync)
			{
				var script = ScriptData.Find(_scriptId);
				if (script == null)
					throw new ScriptMissingContentException(string.Format("Script {0} has no content.", _scriptId));
				zip = ScriptData.Zip(script);
			}
			Directory.CreateDirectory(_folder);
			var path = Path.Combine(_folder, _scriptId + ".zip");
			File.WriteAllBytes(path, zip);
			AddDownloadInformation(path);
			return path;
		}

		/// <summary>Like the server, puts Download.xml and information.txt beside the script file of a zip it hands out.</summary>
		private void AddDownloadInformation(string path)
		{
			using (var zip = ZipFile.Read(path))
			{
				var script = zip.FirstOrDefault(e => e.FileName.EndsWith(".usr", StringComparison.OrdinalIgnoreCase) || e.FileName.EndsWith(".jmx", StringComparison.OrdinalIgnoreCase));
				var folder = script == null ? "" : script.FileName.Substring(0, script.FileName.LastIndexOf('/') + 1);
				zip.UpdateEntry(folder + "Download.xml", string.Format("<Download><ScriptId>{0}</ScriptId><Name>{1}</Name></Download>", _scriptId, System.Security.SecurityElement.Escape(_name)));
				zip.UpdateEntry(folder + "information.txt", string.Format("Script {0} as the load-testing server handed it out on {1:u}.", _scriptId, DateTime.UtcNow));
				zip.Save();
			}
		}

		/// <summary>Gives the script file (.usr) in the zip the script's name.</summary>
		public void RenameScript(string name)
		{
			var path = Path.Combine(_folder, _scriptId + ".zip");
			using (var zip = ZipFile.Read(path))
			{
				var usr = zip.FirstOrDefault(e => e.FileName.EndsWith(".usr", StringComparison.OrdinalIgnoreCase));
				if (usr == null || Path.GetFileName(usr.FileName) == name + ".usr")
					return;
				usr.FileName = usr.FileName.Substring(0, usr.FileName.Length - Path.GetFileName(usr.FileName).Length) + name + ".usr";
				zip.Save();
			}
		}

		public IDictionary<string, string> GetScriptActionsFilesToNames()
		{
			return UsrSection("Actions").ToDictionary(p => p.Value, p => p.Key);
		}

		public IDictionary<string, string> GetScriptIncludedFiles()
		{
			return UsrSection("ExtraFiles").ToDictionary(p => p.Key, p => p.Key);
		}

		public string GetLocalFilePath(string fileName)
		{
			return Path.Combine(ScriptFolder, fileName);
		}

		/// <summary>The folder of the unpacked script that holds its .usr or .jmx.</summary>
		private string ScriptFolder
		{
			get
			{
				if (_scriptFolder == null)
				{
					var zip = GetScriptLocalZipPath();
					var files = Path.Combine(_folder, "files");
					if (Directory.Exists(files))
						Directory.Delete(files, true);
					using (var archive = ZipFile.Read(zip))
						archive.ExtractAll(files);
					var script = Directory.Exists(files) ? Directory.GetFiles(files, "*.*", SearchOption.AllDirectories)
						.FirstOrDefault(f => f.EndsWith(".usr", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".jmx", StringComparison.OrdinalIgnoreCase)) : null;
					_scriptFolder = script == null ? files : Path.GetDirectoryName(script);
				}
				return _scriptFolder;
			}
		}

		private IEnumerable<KeyValuePair<string, string>> UsrSection(string section)
		{
			var usr = Directory.Exists(ScriptFolder) ? Directory.GetFiles(ScriptFolder, "*.usr").FirstOrDefault() : null;
			if (usr == null)
				return Enumerable.Empty<KeyValuePair<string, string>>();
			return File.ReadAllLines(usr).Select(l => l.Trim()).SkipWhile(l => l != "[" + section + "]").Skip(1).TakeWhile(l => !l.StartsWith("["))
				.Where(l => l.Contains("=")).Select(l => new KeyValuePair<string, string>(l.Substring(0, l.IndexOf('=')), l.Substring(l.IndexOf('=') + 1)));
		}
	}
}

namespace IXVEVO.PC.Online.PresentationModel.Interface
{
	public partial interface IGroupsManager
	{
		void LoadGroupData(string groupName);
		LTOM.Model.Group GetGroupDataByName(string groupName);
	}

	public partial interface IDesignGroupPresenter
	{
		IGroupsManager GroupsManager { get; }
	}
}

namespace IXVEVO.PC.Online.PresentationModel.Presenter
{
	/// <summary>The run's Vuser groups as the script view reads them (the run's presenter, RTS/LoadTest.cs).</summary>
	internal partial class DesignGroupPresenter : Interface.IGroupsManager
	{
		public Interface.IGroupsManager GroupsManager
		{
			get { return this; }
		}

		public void LoadGroupData(string groupName)
		{
		}

		public LTOM.Model.Group GetGroupDataByName(string groupName)
		{
			return LoadGroup(groupName);
		}
	}
}

namespace IXVEVO.PC.Web.Presentation.Api
{
	public partial interface IScriptsPresenter
	{
		IEnumerable<ITest> GetTestsRelatedByScriptId(int scriptId);
	}

	public partial interface ITestPlanPresenter
	{
		/// <summary>Drops what the presenter read of the test plan, so that it is read again.</summary>
		void Refresh();
	}

	public partial interface IPresenter
	{
		IScriptsPresenter GetScriptsPresenter();
		ITestPlanPresenter GetTestPlanPresenter();
	}
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
	public partial class Presenter
	{
		public Api.IScriptsPresenter GetScriptsPresenter()
		{
			return new ScriptsPresenter();
		}

		public Api.ITestPlanPresenter GetTestPlanPresenter()
		{
			return _testPlanPresenter;
		}
	}

	public partial class ScriptsPresenter : Api.IScriptsPresenter
	{
		/// <summary>The tests that run the script (Seed/scripts.json "TestScripts").</summary>
		public IEnumerable<ITest> GetTestsRelatedByScriptId(int scriptId)
		{
			lock (StandInData.Sync)
				return ScriptData.Data.TestScripts.Where(t => t.Value.Contains(scriptId))
					.Select(t => TestPlanData.Entries.FirstOrDefault(e => e.Id == t.Key)).Where(e => e != null).Select(ScriptData.ToTest).ToList();
		}
	}

	/// <summary>The session's view of the test plan; it keeps nothing, so the plan is always read afresh.</summary>
	public partial class TestPlanPresenter : Api.ITestPlanPresenter
	{
		public void Refresh()
		{
		}
	}
}
