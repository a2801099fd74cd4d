// Stand-in for the server's result storage and its download folders: run result files are written as stored, and exported production-analysis packages as zip files, to the session's temp folder.
using System.IO;
using System.Linq;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.BL.Results
{
    public partial interface IResult
    {
        int Id { get; }
        string Name { get; set; }
        string Type { get; set; }
    }

    public partial class RunResult : IResult
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }

    public partial interface IResultBL
    {
        IResult Get(int resultId);
        /// <summary>Writes the result file's bytes to the stream.</summary>
        void DownloadFileFromStorage(int resultId, string fileName, Stream output);
    }

    public partial class ResultBL : IResultBL
    {
        public IResult Get(int resultId)
        {
            var record = Find(resultId);
            return new RunResult { Id = record.Id, Name = record.Name, Type = record.Type };
        }

        public void DownloadFileFromStorage(int resultId, string fileName, Stream output)
        {
            var data = Find(resultId).Bytes;
            output.Write(data, 0, data.Length);
        }

        internal static ResultRecord Find(int resultId)
        {
            lock (StandInData.Sync)
            {
                var record = DialogsData.Data.Results.FirstOrDefault(r => r.Id == resultId);
                if (record == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Result {0} was not found.", resultId));
                return record;
            }
        }
    }
}

namespace IXVEVO.PC
{
    public partial class DownloadManager
    {
        /// <summary>Fetches the result file (an HTML report's is a zip) into the session's folder as &lt;zipName&gt; and returns its path.</summary>
        public string DownloadResult(int resultId, string zipName, object options)
        {
            var path = Path.Combine(Directory.CreateDirectory(GetSessionLocalPath(_sessionId)).FullName, zipName);
            File.WriteAllBytes(path, BL.Results.ResultBL.Find(resultId).Bytes);
            return path;
        }

        /// <summary>Packs the production-analysis export of run N (name "Package_N") and its result files into &lt;name&gt;.zip; returns its path.</summary>
        public string ZipPALData(string packageName)
        {
            int runId;
            int.TryParse(packageName.Substring(packageName.LastIndexOf('_') + 1), out runId);
            lock (StandInData.Sync)
            {
                var export = DialogsData.Data.PALExports.FirstOrDefault(e => e.RunId == runId);
                if (export == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Run {0} has not been exported.", runId));
                var results = DialogsData.Data.Results.Where(r => r.RunId == runId).ToList();
                return Zip(packageName + ".zip", zip =>
                {
                    zip.AddEntry("export.txt", string.Format("Run: {0}\r\nApplication: {1}\r\nDescription: {2}\r\n", runId, export.ApplicationId, export.Description));
                    foreach (var result in results)
                        zip.AddEntry("Results/" + result.Name, result.Bytes);
                });
            }
        }

        private string Zip(string zipName, System.Action<Ionic.Zip.ZipFile> fill)
        {
            var folder = GetSessionLocalPath(_sessionId);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, zipName);
            using (var zip = new Ionic.Zip.ZipFile())
            {
                fill(zip);
                zip.Save(path);
            }
            return path;
        }
    }
}
