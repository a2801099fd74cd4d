// Stand-in for the server's analysis-template resources: templates of Seed/analysistemplates.json and the file uploaded to each, kept in memory; a template's storage is a zip that holds its file as AT.zip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using IXVEVO.PC.BL.AnalysisTemplates;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.BL.StandIn
{
	public partial class AnalysisTemplateRecord
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public AnalysisTemplateFileInfo FileInfo { get; set; }
		public byte[] Content { get; set; }
	}

	public partial class AnalysisTemplatesSeed
	{
		public List<AnalysisTemplateRecord> Templates = new List<AnalysisTemplateRecord>();
	}

	public static partial class AnalysisTemplateData
	{
		public static AnalysisTemplateRecord Find(int id)
		{
			var record = StandInData.Get<AnalysisTemplatesSeed>("analysistemplates").Templates.FirstOrDefault(t => t.Id == id);
			if (record == null)
				throw new RemoteExceptions.EntityNotFoundException(string.Format("Analysis template {0} was not found.", id));
			return record;
		}
	}
}

namespace IXVEVO.PC.BL.Resources
{
	public partial interface IResource
	{
		int ID { get; }
		string Name { get; }
	}
}

namespace IXVEVO.PC.BL.AnalysisTemplates
{
	public partial interface IAnalysisTemplateFileInfo
	{
		string FileSize { get; set; }
		string Name { get; set; }
		string UploadedBy { get; set; }
		string UploadedDate { get; set; }
	}

	public partial class AnalysisTemplateFileInfo : IAnalysisTemplateFileInfo
	{
		public string FileSize { get; set; }
		public string Name { get; set; }
		public string UploadedBy { get; set; }
		public string UploadedDate { get; set; }
	}

	public partial interface IAnalysisTemplate : Resources.IResource
	{
		IAnalysisTemplateFileInfo AnalysisTemplateFileInfo { get; set; }
	}

	public partial class AnalysisTemplate : IAnalysisTemplate
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public IAnalysisTemplateFileInfo AnalysisTemplateFileInfo { get; set; }
	}

	public partial interface IAnalysisTemplateBL
	{
		IAnalysisTemplate Get(int id);
		void Update(int id, IAnalysisTemplate template);
		void UnLock(int id);
		void UploadAnalysisTemplate(int id, string filePath);
		void DownloadAnalysisTemplate(int id, string filePath);
	}

	public partial class AnalysisTemplateBL : IAnalysisTemplateBL
	{
		public IAnalysisTemplate Get(int id)
		{
			lock (StandInData.Sync)
			{
				var record = AnalysisTemplateData.Find(id);
				return new AnalysisTemplate { ID = record.Id, Name = record.Name, AnalysisTemplateFileInfo = record.FileInfo };
			}
		}

		/// <summary>Stores the template's file description.</summary>
		public void Update(int id, IAnalysisTemplate template)
		{
			var info = template.AnalysisTemplateFileInfo;
			lock (StandInData.Sync)
				AnalysisTemplateData.Find(id).FileInfo = info == null ? null : new AnalysisTemplateFileInfo { FileSize = info.FileSize, Name = info.Name, UploadedBy = info.UploadedBy, UploadedDate = info.UploadedDate };
		}

		/// <summary>Nothing locks a template in the stand-in: unlocking one only checks that it exists.</summary>
		public void UnLock(int id)
		{
			lock (StandInData.Sync)
				AnalysisTemplateData.Find(id);
		}

		public void UploadAnalysisTemplate(int id, string filePath)
		{
			var content = File.ReadAllBytes(filePath);
			lock (StandInData.Sync)
				AnalysisTemplateData.Find(id).Content = content;
		}

		/// <summary>Writes the template's storage: a zip holding the uploaded file as AT.zip.</summary>
		public void DownloadAnalysisTemplate(int id, string filePath)
		{
			byte[] content;
			lock (StandInData.Sync)
				content = AnalysisTemplateData.Find(id).Content;
			if (content == null)
				throw new FileNotFoundException(string.Format("Analysis template {0} has no file.", id));
			using (var zip = new ZipFile())
			{
				zip.AddEntry("AT.zip", content);
				zip.Save(filePath);
			}
		}
	}
}
