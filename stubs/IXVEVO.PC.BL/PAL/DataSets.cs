// Stand-in for the server's production-analysis data sets: what each data set holds (configuration, traffic, monitors, locations; Seed/pal.json), the packages they come from (zips with a dataset.json), the data-set tree and the session presenter's data-set members.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.PAL.Model.Data.Configuration;
using IXVEVO.PC.Web.Model.Api;
using Newtonsoft.Json;

namespace IXVEVO.PC.BL.StandIn
{
    /// <summary>What a data set measured in production; a package's dataset.json holds the same fields.</summary>
    public partial class PalDataSetRecord
    {
        public int Id { get; set; }
        public int ApplicationId { get; set; }
        /// <summary>The application's name as the package gives it.</summary>
        public string Application { get; set; }
        /// <summary>"BSM" for real-user monitoring data, else "Generic".</summary>
        public string ContextType { get; set; }
        public string CreatedBy { get; set; }
        public DateTime Created { get; set; }
        public DateTime Start { get; set; }
        public int DurationMinutes { get; set; }
        public string PackageName { get; set; }
        public ApplicationDefenition Configuration { get; set; }
        /// <summary>Hits by transaction, one value each five minutes.</summary>
        public Dictionary<string, List<double>> Traffic { get; set; }
        /// <summary>Average response time in seconds by transaction.</summary>
        public Dictionary<string, double> ResponseTimes { get; set; }
        /// <summary>Monitor values by host, then by measurement.</summary>
        public Dictionary<string, Dictionary<string, double>> Monitors { get; set; }
        /// <summary>Hits and bytes by location, then by transaction.</summary>
        public Dictionary<string, Dictionary<string, PalLocationValue>> Locations { get; set; }
        /// <summary>The content items ("Traffic::BSM"...) that the server failed to read.</summary>
        public List<string> Failed { get; set; }

        public bool IsBSM
        {
            get { return string.Equals(ContextType, "BSM", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>The content items the data set holds: "Configuration::BSM|Generic", "Traffic::BSM", "Monitoring::SiteScope".</summary>
        public List<string> ContentItems()
        {
            var items = new List<string>();
            if (Configuration != null)
                items.Add(IsBSM ? "Configuration::BSM" : "Configuration::Generic");
            if (Traffic != null && Traffic.Count > 0)
                items.Add("Traffic::BSM");
            if (Monitors != null && Monitors.Count > 0)
                items.Add("Monitoring::SiteScope");
            return items;
        }
    }

    public partial class PalLocationValue
    {
        public double Hits { get; set; }
        public double Throughput { get; set; }
    }

    public partial class PalSeed
    {
        public List<PalDataSetRecord> DataSets = new List<PalDataSetRecord>();
    }

    public static partial class PalData
    {
        public const int DataSetsRoot = 1000;
        public const string PackageEntry = "dataset.json";

        public static PalSeed Data
        {
            get { return StandInData.Get<PalSeed>("pal"); }
        }

        public static PalDataSetRecord DataSet(int id)
        {
            return Data.DataSets.FirstOrDefault(d => d.Id == id);
        }

        public static PalItemRecord DataSetItem(int id)
        {
            return DialogsData.Data.PALDataSets.FirstOrDefault(d => d.Id == id);
        }

        /// <summary>Where the data set's package is kept.</summary>
        public static string PackagePath(PalDataSetRecord dataSet)
        {
            return Path.Combine(global::IXVEVO.PC.PAL.Model.FileStorageManagemet.FileStorageHelperFunctions.GetPalRootTempDirectory(), "DataSets", dataSet.Id.ToString(), dataSet.PackageName ?? dataSet.Id + ".zip");
        }

        /// <summary>Reads a package's dataset.json; null when the stream is no zip or lacks it.</summary>
        public static PalDataSetRecord ReadPackage(Stream stream)
        {
            try
            {
                using (var zip = ZipFile.Read(stream))
                {
                    var entry = zip.FirstOrDefault(e => string.Equals(Path.GetFileName(e.FileName), PackageEntry, StringComparison.OrdinalIgnoreCase));
                    if (entry == null)
                        return null;
                    using (var content = new MemoryStream())
                    {
                        entry.Extract(content);
                        content.Position = 0;
                        // A reader, so that a byte-order mark before the JSON is skipped.
                        using (var reader = new StreamReader(content, System.Text.Encoding.UTF8, true))
                            return JsonConvert.DeserializeObject<PalDataSetRecord>(reader.ReadToEnd());
                    }
                }
            }
            catch (Exception e)
            {
                if (e is ZipException || e is JsonException || e is IOException)
                    return null;
                throw;
            }
        }

        /// <summary>The data set's package: the uploaded zip, or, for a data set the server was given, one made of its content.</summary>
        public static void WritePackage(PalDataSetRecord dataSet, Stream output)
        {
            var path = PackagePath(dataSet);
            if (File.Exists(path))
            {
                using (var file = File.OpenRead(path))
                    file.CopyTo(output);
                return;
            }
            using (var zip = new ZipFile())
            {
                zip.AddEntry(PackageEntry, JsonConvert.SerializeObject(dataSet, Formatting.Indented), new System.Text.UTF8Encoding(false));
                zip.Save(output);
            }
        }

        /// <summary>The item's names from the root down, joined by '|'.</summary>
        public static string FullPath(List<PalItemRecord> items, int id)
        {
            var names = new List<string>();
            for (var item = items.FirstOrDefault(i => i.Id == id); item != null; item = items.FirstOrDefault(i => i.Id == item.ParentId && i.Id != item.Id))
                names.Insert(0, item.Name);
            return string.Join("|", names);
        }
    }
}

namespace IXVEVO.PC.PAL.Model.Data.Configuration
{
    /// <summary>An application's structure as production saw it: its network, transactions and their actions.</summary>
    public partial class ApplicationDefenition
    {
        public ApplicationDefenition()
        {
            Network = new NetworkDefenition();
            Transactions = new List<TransactionDefenition>();
        }

        public string Name { get; set; }
        public long TotalAmountOfUsers { get; set; }
        public long TotalRecordedHits { get; set; }
        public long TotalHits { get; set; }
        public NetworkDefenition Network { get; set; }
        public List<TransactionDefenition> Transactions { get; set; }

        public IList<TransactionDefenition> GetTransactions()
        {
            return Transactions;
        }

        /// <summary>The actions of the transaction (none for an unknown name).</summary>
        public IList<ActionDefenition> GetTransactionActions(string transactionName)
        {
            var transaction = Transactions.FirstOrDefault(t => t.Name == transactionName);
            return transaction == null ? new List<ActionDefenition>() : transaction.Actions;
        }

        /// <summary>All actions, each once.</summary>
        public IList<ActionDefenition> GetActions()
        {
            return Transactions.SelectMany(t => t.Actions).GroupBy(a => a.Name).Select(g => g.First()).ToList();
        }
    }

    public partial class NetworkDefenition
    {
        public NetworkDefenition()
        {
            IPs = new List<Location.IPRange>();
            Urls = new List<Location.Url>();
        }

        public IList<Location.IPRange> IPs { get; set; }
        public IList<Location.Url> Urls { get; set; }
    }

    public partial class TransactionDefenition
    {
        public TransactionDefenition()
        {
            Actions = new List<ActionDefenition>();
        }

        public string Name { get; set; }
        public long Hits { get; set; }
        public List<ActionDefenition> Actions { get; set; }

        public int NumberOfActions
        {
            get { return Actions.Count; }
        }
    }

    public partial class ActionDefenition
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public long Hits { get; set; }
    }
}

namespace IXVEVO.PC.PAL.Model.Location
{
    public partial class PortRange
    {
        public int Start { get; set; }
        public int End { get; set; }
    }

    public partial class IPRange
    {
        public IPRange()
        {
            Ports = new List<PortRange>();
        }

        public string Start { get; set; }
        public string End { get; set; }
        public string Location { get; set; }
        public List<PortRange> Ports { get; set; }
    }

    public partial class Url
    {
        public string Address { get; set; }
        public string Location { get; set; }
        public long Hits { get; set; }
    }
}

namespace IXVEVO.PC.Web.Model.Api
{
    public partial interface IPALDataSet
    {
        int ParentID { get; }
    }

    /// <summary>The data-set and report items of the trees are both.</summary>
    public partial interface IPALItem : IPALDataSet, IPALReport
    {
    }
}

namespace IXVEVO.PC.BL.PAL
{
    public partial class PALAttachment
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public partial interface IPALDataSetBL
    {
        /// <summary>The data set's package (a data set has one).</summary>
        IEnumerable<PALAttachment> GetListAttachments(int dataSetId);
        void DownloadAttachment(int dataSetId, int attachmentId, Stream output);
    }

    public partial class PALDataSetBL : IPALDataSetBL
    {
        public IEnumerable<PALAttachment> GetListAttachments(int dataSetId)
        {
            lock (StandInData.Sync)
            {
                var dataSet = PalData.DataSet(dataSetId);
                if (dataSet == null)
                    return new PALAttachment[0];
                return new[] { new PALAttachment { ID = dataSet.Id, Name = dataSet.PackageName ?? (PalData.DataSetItem(dataSetId).Name + ".zip") } };
            }
        }

        public void DownloadAttachment(int dataSetId, int attachmentId, Stream output)
        {
            PalDataSetRecord dataSet;
            lock (StandInData.Sync)
                dataSet = PalData.DataSet(dataSetId);
            if (dataSet == null || attachmentId != dataSetId)
                throw new RemoteExceptions.EntityNotFoundException(string.Format("Data set {0} has no attachment {1}.", dataSetId, attachmentId));
            PalData.WritePackage(dataSet, output);
        }
    }

    /// <summary>The data-set folders and data sets (root 1000).</summary>
    public partial interface IPALDataSetTreeBL : ITreeBL
    {
    }

    public partial class PALDataSetTreeBL : IPALDataSetTreeBL
    {
        public Node GetTree(int id, TreeDepth depth, bool foldersOnly)
        {
            lock (StandInData.Sync)
            {
                var items = DialogsData.Data.PALDataSets;
                var root = items.FirstOrDefault(i => i.Id == id);
                if (root == null)
                    throw new RemoteExceptions.EntityNotFoundException(string.Format("Tree node {0} was not found.", id));
                return Build(root, items, depth == TreeDepth.ALL ? int.MaxValue : 1, foldersOnly);
            }
        }

        private static Node Build(PalItemRecord item, List<PalItemRecord> items, int levels, bool foldersOnly)
        {
            Node node = item.IsNode ? (Node)new Item { Type = "pal-dataset" } : new Folder();
            node.ID = item.Id;
            node.Name = item.Name;
            if (levels > 0)
                foreach (var child in items.Where(i => i.ParentId == item.Id && i.Id != item.Id && (!foldersOnly || !i.IsNode)).OrderBy(i => i.Name))
                    node.Children.Add(Build(child, items, levels - 1, foldersOnly));
            return node;
        }
    }

    [Serializable]
    public partial class InvalidPackageException : Exception
    {
        public InvalidPackageException(string message) : base(message) { }
    }
}

namespace IXVEVO.PC.PAL.Model.Data
{
    public enum PackageValidation
    {
        MissingContent,
        FailedContent
    }

    public partial class PackageValidationItem
    {
        public PackageValidation ValidationResult { get; set; }
        /// <summary>The content item the result is about.</summary>
        public string Key { get; set; }
    }

    /// <summary>What a package lacks; a package that can't be read at all is an InvalidPackageException.</summary>
    public partial class PackageValidationResult
    {
        public PackageValidationResult()
        {
            ValidationItems = new List<PackageValidationItem>();
        }

        public List<PackageValidationItem> ValidationItems { get; private set; }
    }
}

namespace IXVEVO.PC.Web.Presentation.Api
{
    public partial interface IPALDataSetPresenter
    {
        IList<IPALDataSet> Get();
        /// <summary>The item's names from the root down, joined by '|'.</summary>
        string GetFullPath(int id);
        bool IsBSMContextType(int dataSetId);
        Dictionary<string, string> GetDataSetGeneralDetails(int dataSetId);
        List<string> GetDataSetContentItems(int dataSetId, out List<string> failedContentItems);
        /// <summary>The data set's configuration, or null when it has none.</summary>
        ApplicationDefenition GetDatasetConfiguration(int dataSetId);
        /// <summary>The transaction whose actions the data set's view shows ("" for none).</summary>
        string SelectedDataSetTransactionName { get; set; }
    }

    public partial interface IPresenter
    {
        global::IXVEVO.PC.PAL.Model.Data.PackageValidationResult ValidatePackage(Stream package);
        /// <summary>Stores the package as a new data set in the selected folder; applicationId -1 takes the application from the package.</summary>
        IPALDataSet AddNewDataSet(string name, string description, string fileName, string packagePath, Stream package, int applicationId);
        void DeleteSelectedPALDataSet();
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    public partial class Presenter
    {
        private string _selectedDataSetTransactionName = "";

        public string SelectedDataSetTransactionName
        {
            get { return _selectedDataSetTransactionName; }
            set { _selectedDataSetTransactionName = value ?? ""; }
        }

        IList<IPALDataSet> Api.IPALDataSetPresenter.Get()
        {
            lock (StandInData.Sync)
                return DialogsData.Data.PALDataSets.Select(i => (IPALDataSet)Web.Model.Impl.PALItem.From(i)).ToList();
        }

        public string GetFullPath(int id)
        {
            lock (StandInData.Sync)
                return PalData.FullPath(DialogsData.Data.PALDataSets, id);
        }

        public bool IsBSMContextType(int dataSetId)
        {
            lock (StandInData.Sync)
            {
                var dataSet = PalData.DataSet(dataSetId);
                return dataSet != null && dataSet.IsBSM;
            }
        }

        public Dictionary<string, string> GetDataSetGeneralDetails(int dataSetId)
        {
            lock (StandInData.Sync)
            {
                var item = PalData.DataSetItem(dataSetId);
                var dataSet = PalData.DataSet(dataSetId);
                var details = new Dictionary<string, string>();
                if (item == null || dataSet == null)
                    return details;
                var application = DialogsData.Data.LinkedApplications.FirstOrDefault(a => a.Id == dataSet.ApplicationId);
                details["Name"] = item.Name;
                details["Description"] = item.Description ?? "";
                details["Application"] = application == null ? dataSet.Application ?? "" : application.Name;
                details["CreatedBy"] = dataSet.CreatedBy ?? "";
                details["CreationDate"] = dataSet.Created.ToString("yyyy-MM-dd HH:mm");
                details["StartTime"] = dataSet.Start.ToString("yyyy-MM-dd HH:mm");
                details["Duration"] = TimeSpan.FromMinutes(dataSet.DurationMinutes).ToString(@"hh\:mm");
                details["PackageName"] = dataSet.PackageName ?? "";
                return details;
            }
        }

        public List<string> GetDataSetContentItems(int dataSetId, out List<string> failedContentItems)
        {
            lock (StandInData.Sync)
            {
                var dataSet = PalData.DataSet(dataSetId);
                failedContentItems = dataSet == null || dataSet.Failed == null ? new List<string>() : dataSet.Failed.ToList();
                return dataSet == null ? new List<string>() : dataSet.ContentItems();
            }
        }

        public ApplicationDefenition GetDatasetConfiguration(int dataSetId)
        {
            lock (StandInData.Sync)
            {
                var dataSet = PalData.DataSet(dataSetId);
                return dataSet == null ? null : dataSet.Configuration;
            }
        }

        public global::IXVEVO.PC.PAL.Model.Data.PackageValidationResult ValidatePackage(Stream package)
        {
            var content = PalData.ReadPackage(package);
            if (content == null)
                throw new InvalidPackageException("The package is not a zip with a " + PalData.PackageEntry + ".");
            var result = new global::IXVEVO.PC.PAL.Model.Data.PackageValidationResult();
            foreach (var item in new[] { "Configuration", "Traffic", "Monitoring" })
                if (!content.ContentItems().Any(c => c.StartsWith(item + "::")))
                    result.ValidationItems.Add(new global::IXVEVO.PC.PAL.Model.Data.PackageValidationItem { ValidationResult = global::IXVEVO.PC.PAL.Model.Data.PackageValidation.MissingContent, Key = item });
            return result;
        }

        public IPALDataSet AddNewDataSet(string name, string description, string fileName, string packagePath, Stream package, int applicationId)
        {
            package.Position = 0;
            var content = PalData.ReadPackage(package);
            if (content == null)
                throw new InvalidPackageException("The package is not a zip with a " + PalData.PackageEntry + ".");
            lock (StandInData.Sync)
            {
                var folder = DialogsData.Data.PALDataSets.FirstOrDefault(i => i.Id == SelectedDataSetId);
                if (folder == null)
                    throw new BL.RemoteExceptions.EntityNotFoundException(string.Format("Folder {0} was not found.", SelectedDataSetId));
                var parentId = folder.IsNode ? folder.ParentId : folder.Id;
                if (applicationId < 0)
                {
                    var application = DialogsData.Data.LinkedApplications.FirstOrDefault(a => string.Equals(a.Name, content.Application, StringComparison.OrdinalIgnoreCase));
                    if (application == null && !string.IsNullOrEmpty(content.Application))
                        DialogsData.Data.LinkedApplications.Add(application = new LinkedAppRecord { Id = StandInData.NewId(), Name = content.Application, Description = "" });
                    applicationId = application == null ? -1 : application.Id;
                }
                var item = new PalItemRecord { Id = StandInData.NewId(), ParentId = parentId, Name = name.Trim(), Description = description, IsNode = true, CreatedBy = Security.SSO.AppContext.Current.UserName };
                content.Id = item.Id;
                content.ApplicationId = applicationId;
                content.PackageName = Path.GetFileName(fileName);
                content.CreatedBy = item.CreatedBy;
                content.Created = DateTime.Now;
                if (string.IsNullOrEmpty(content.ContextType))
                    content.ContextType = "Generic";
                var target = PalData.PackagePath(content);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(packagePath, target, true);
                DialogsData.Data.PALDataSets.Add(item);
                PalData.Data.DataSets.Add(content);
                return Web.Model.Impl.PALItem.From(item);
            }
        }

        public void DeleteSelectedPALDataSet()
        {
            lock (StandInData.Sync)
            {
                DialogsData.Data.PALDataSets.RemoveAll(i => i.Id == SelectedDataSetId && i.IsNode);
                PalData.Data.DataSets.RemoveAll(d => d.Id == SelectedDataSetId);
            }
        }
    }
}
