/*
 * Reads and edits the parameter definitions and parameter table files stored inside a script's zip
 * archive, exposed as script-callable web methods. The script id and optional version come from
 * the "ScriptID" and "Version" request headers and feed a ScriptLogicManager, which supplies the
 * local zip path. Every method that reads the archive first calls GetLocalZipFilePath, which
 * rewrites the zip in place so that entry names are relative to the folder holding the .usr entry.
 * GetAllParameters parses the .prm entry into nested dictionaries, GetParameterDetailsAndValues
 * returns the raw lines of one table file, and UpdateParameterValues merges edited rows into that
 * file, checks its header, saves the zip and uploads it. The remaining methods report
 * version-control check-out state through the dashboard presenter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Services;
using System.Xml;
using System.Xml.Serialization;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Web.Model.Tests;
using Ionic.Zip;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using Telerik.Web.UI;
using File = System.IO.File;
using ZipFile = Ionic.Zip.ZipFile;
using System.Web;
using IXVEVO.PC.Web.LoadTest;
using System.IO.Compression;
using zipCompress = System.IO.Compression;
using IXVEVO.PC.ScriptUploader;

namespace IXVEVO.PC.Web.UI.UserSite.Services
{
    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class EditScriptParametersService : System.Web.Services.WebService
    {
        /// <summary>
        /// Shared by all instances; each web method logs failures here and turns them into a null,
        /// false or message return instead of letting the exception reach the caller.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(EditScriptParametersService));
        private ITest _script;
        /// <summary>
        /// Evaluated when the instance is constructed, from the current request's header; -1 means
        /// no script was named, and a non-numeric header makes Convert.ToInt32 throw during
        /// construction.
        /// </summary>
        private int ScriptID = !string.IsNullOrEmpty(HttpContext.Current.Request.Headers["ScriptID"]) ? Convert.ToInt32(HttpContext.Current.Request.Headers["ScriptID"]) : -1;
        /// <summary>
        /// Exact entry names that GetLocalZipFilePath deletes after leading folders are stripped,
        /// so they never reach the parsing code.
        /// </summary>
        private readonly HashSet<string> _filesAddedFromALM = new HashSet<string> { "Download.xml", "information.txt" };
        private ScriptLogicManager _scriptLogicManager;

        #region Enums

        /// <summary>
        /// Parsed case-insensitively from the client's paramType string; only Table and Ttable lead
        /// to any work in the methods below.
        /// </summary>
        public enum ParamaeterType
        {
            Custom,
            Table,
            Ttable,
            CurrentIteration,
            Random,
            Userid,
            Host,
            UserDefinedFunction,
            Xml,
            Group,
            Unique,
            Time

        }

        #endregion

        /// <summary>
        /// The result is JSON built from GetParametersFromPrmFile; when the archive has no .prm
        /// entry that method returns null, and any exception is logged and yields null.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public string GetAllParameters()
        {
            try
            {
                return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(GetParametersFromPrmFile());

            }
            catch (Exception ex)
            {
                _logger.Error("GetAllParameters Failed: " + ex.Message, ex);

                return null;
            }
        }


        /// <summary>
        /// Loads the script through the BL registry on first use and caches it; while it is still
        /// null (ScriptID is -1 or TryGet found nothing) every access tries again.
        /// </summary>
        private ITest Script
        {
            get
            {
                if (_script == null)
                {
                    if (ScriptID != -1)
                    {
                        ITestBL testBl = IXVEVO.PC.BL.BLRegistry.Resolve<ITestBL>();
                        _script = testBl.TryGet(ScriptID);
                    }
                }

                return _script;
            }
        }

        [WebMethod(EnableSession = true)]
        public Boolean IsVersioned()
        {
            if (TypedSession.iPCPresenter.GetDashboardPresenter().IsVersioningEnabled())
            {
                return true;
            }
            return false;
        }

        [WebMethod(EnableSession = true)]
        public bool IsScriptCheckedOut()
        {
            // The && short-circuits, so VcHelper is consulted only when versioning is enabled.
            return (TypedSession.iPCPresenter.GetDashboardPresenter().IsVersioningEnabled() && IXVEVO.PC.BL.Versions.VcHelper.IsCheckedOut(Script));
        }

        [WebMethod(EnableSession = true)]
        public bool IsScriptCheckedOutByMe()
        {
            return (TypedSession.iPCPresenter.GetDashboardPresenter().IsVersioningEnabled() && IXVEVO.PC.BL.Versions.VcHelper.IsCheckedOutByMe(Script));
        }

        [WebMethod(EnableSession = true)]
        public string GetScriptCheckedOutUser()
        {
            string userName = "";
            // With versioning disabled the caller receives the serialized empty string rather than
            // a user name.
            if (TypedSession.iPCPresenter.GetDashboardPresenter().IsVersioningEnabled())
            {
                userName = Script.VcUserName;
            }
            return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(userName);
        }

        [WebMethod(EnableSession = true)]
        public string GetParameterDetailsAndValues(string paramName, string paramType, string paramFileName)
        {
            try
            {
                // Enum.Parse throws on an unknown type name; the catch below returns the exception
                // message itself, so callers get either a JSON array, null for non-table types or
                // missing files, or plain error text.
                ParamaeterType paramTypeEnum = (ParamaeterType)Enum.Parse(typeof(ParamaeterType), paramType, true);

                if (paramTypeEnum == ParamaeterType.Table || paramTypeEnum == ParamaeterType.Ttable)
                {
                    var zipLocalPath = GetLocalZipFilePath();
                    var memoryStreamDictionary = new Dictionary<string, MemoryStream>();

                    using (var zip = ZipFile.Read(zipLocalPath))
                    {
                        foreach (var entry in zip)
                        {
                            // Compares against the full entry name after GetLocalZipFilePath has
                            // stripped leading folders; the first case-insensitive match returns
                            // immediately.
                            if (entry.FileName.ToLower().Equals(paramFileName.ToLower()))
                            {
                                var entryStream = new MemoryStream();
                                entry.Extract(entryStream);
                                entryStream.Position = 0;

                                // The parser is set up as comma-delimited, but ReadLine returns
                                // whole raw lines, so each JSON element is an unsplit row such as
                                // "id,name".
                                using (var parser = new TextFieldParser(entryStream))
                                {
                                    var lines = new List<string>();

                                    parser.TextFieldType = FieldType.Delimited;
                                    parser.SetDelimiters(",");
                                    while (!parser.EndOfData)
                                    {
                                        string currentRecord = parser.ReadLine();
                                        lines.Add(currentRecord);
                                    }

                                    return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(lines);
                                }
                            }
                        }
                    }

                    return null;
                }
                return null;
            }
            catch (Exception ex)
            {
                _logger.Error("GetParameterDetailsAndValues Failed: " + ex.Message, ex);

                return ex.Message;
            }
        }

        [WebMethod(EnableSession = true)]
        public bool UpdateParameterValues(string paramName, string paramType, string paramFileName, string fullUpdatedString, string delimiter)
        {
            // Flow: rewrite the zip, confirm the file is a declared table, read its current lines,
            // overlay the rows from fullUpdatedString (a JSON array of row arrays), validate the
            // header, write the entry back and upload the zip. Non-table types return false, and
            // any exception is logged and returns false.
            try
            {
                var zipLocalPath = GetLocalZipFilePath();
                ParamaeterType paramTypeEnum = (ParamaeterType)Enum.Parse(typeof(ParamaeterType), paramType, true);

                if (paramTypeEnum == ParamaeterType.Table || paramTypeEnum == ParamaeterType.Ttable)
                {
                    // Only a file named by a table= line of the .prm entry may be rewritten; the
                    // ArgumentException is caught below and turned into false.
                    if (!IsParameterTableFile(zipLocalPath, paramFileName))
                    {
                        _logger.Error("Update Script parameters Failed because the file is not a parameter table file.");
                        throw new ArgumentException("Update Script parameters Failed because the file is not a parameter table file.");
                    }
                    List<string> parseResult = null; //holds all the columns already exists in file
                    // Read with System.IO.Compression and closed before the write below reopens
                    // the same path with Ionic; when the entry is absent parseResult stays null.
                    using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(zipLocalPath))
                    {
                        var archiveEntery = archive.GetEntry(paramFileName);
                        if (archiveEntery != null)
                        {
                            using (StreamReader sr = new StreamReader(archiveEntery.Open()))
                            {
                                using (var parser = new TextFieldParser(sr))
                                {
                                    parseResult = new List<string>();
                                    parser.TextFieldType = FieldType.Delimited;
                                    parser.SetDelimiters(",");
                                    while (!parser.EndOfData)
                                    {
                                        string currentRecord = parser.ReadLine();
                                        parseResult.Add(currentRecord);
                                    }
                                }
                            }
                        }
                    }
                    List<List<string>> newUpdatedColumns = JsonConvert.DeserializeObject<List<List<string>>>(fullUpdatedString);
                    if (parseResult.Count > newUpdatedColumns.Count)
                    {
                        parseResult.RemoveRange(newUpdatedColumns.Count - 1, parseResult.Count - newUpdatedColumns.Count);
                    }

                    // Rows past the current count are appended: 2 existing lines and 4 new rows
                    // overwrite positions 0 and 1 and add positions 2 and 3.
                    for (int i = 0; i < newUpdatedColumns.Count; i++) // fill updated files with new and existed data
                    {
                        // The caller's delimiter joins the cells, while IsColumnsValid splits the
                        // header on commas only.
                        var lineToUpdate = String.Join(delimiter, newUpdatedColumns[i].ToArray());
                        if (parseResult != null)
                            if (parseResult.Count > i)
                            {
                                parseResult[i] = lineToUpdate;
                            }
                            else
                            {
                                parseResult.Add(lineToUpdate);
                            }
                    }
                    // Every line, the last included, ends in CRLF; IsColumnsValid depends on that
                    // terminator to find the header line.
                    string newUpdatedString = "";
                    foreach (string line in parseResult)
                    {
                        newUpdatedString += line + "\r\n";
                    }
                    // Only the first line, the column header, is checked; data rows are written as
                    // given.
                    if (!IsColumnsValid(newUpdatedString))
                    {
                        _logger.Error("Update Script parameters Failed because some columns are not valid.");
                        throw new ArgumentException("Update Script parameters Failed because some columns are not valid (the culumns cannot be duplicated, cannot be null and must begin with a letter and be composed of alphanumeric and underscore characters.");
                    }

                    // UpdateEntry replaces the named entry's content with the string, or adds it,
                    // and the archive is saved back over the same local path.
                    using (ZipFile archive = ZipFile.Read(zipLocalPath))
                    {
                        archive.UpdateEntry(paramFileName, newUpdatedString);
                        archive.Save(zipLocalPath);
                    }
                }
                else
                    return false;
                // The whole local zip is uploaded for the script only after the table entry was
                // saved; the non-table branch has already returned false.
                new RestScriptUploaderHelper().UploadZippedScriptForScriptParameters(ScriptID, zipLocalPath);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Update Script parameters Failed: " + ex.Message, ex);
                return false;

            }
        }

        /// <summary>
        /// Copies the archive to the same path plus "_", reopens the copy, strips leading folders,
        /// removes the entries listed in _filesAddedFromALM, saves the result over the original
        /// path and deletes the copy. Any failure is logged and swallowed, and the path is returned
        /// either way.
        /// </summary>
        private string GetLocalZipFilePath()
        {
            var zipLocalPath = ScriptLogicManager.GetScriptLocalZipPath();

            try
            {
                using (ZipFile zip = new ZipFile(zipLocalPath))
                {
                    zip.Save(zipLocalPath + "_");

                }
                using (ZipFile zip = new ZipFile(zipLocalPath + "_"))
                {
                    RemoveLeadingFolders(zip);
                    zip.RemoveEntries(_filesAddedFromALM);
                    zip.Save(zipLocalPath);
                }
                File.Delete(zipLocalPath + "_");
            }

            catch (Exception ex)
            {
                _logger.Error("Download Script Failed: " + ex.Message, ex);
            }
            return zipLocalPath;
        }


        /// <summary>
        /// The prefix length is the position after the last '/' in the first .usr entry's name: for
        /// "proj/script/a.usr" it is 12, so "proj/script/data.dat" becomes "data.dat", and entries
        /// no longer than 12 characters, such as "proj/script/", are removed. Names are cut by
        /// length alone. A .usr entry at the root gives 0 and leaves the archive unchanged.
        /// </summary>
        private void RemoveLeadingFolders(ZipFile zipFile)
        {
            var index = zipFile.FirstOrDefault(i => i.FileName.EndsWith(".usr")).FileName.LastIndexOf("/") + 1;
            var entriesToRemove = new List<ZipEntry>();
            if (index > 0)
            {
                var entryCount = zipFile.Entries.Count();
                for (int j = 0; j < entryCount; j++)
                {
                    if (zipFile[j].FileName.Length > index)
                    {
                        zipFile[j].FileName = zipFile[j].FileName.Remove(0, index);
                    }
                    else
                    {
                        //Zero byte files at the end of path are folders to remove:
                        entriesToRemove.Add(zipFile[j]);
                    }
                }
                zipFile.RemoveEntries(entriesToRemove);
            }
        }

        /// <summary>
        /// Reads the first .prm entry line by line; a line starting with table= (any case) has
        /// whitespace and quotes trimmed from its value, so Table="Data.dat" matches "data.dat".
        /// Returns false for an empty name, a missing .prm entry or no matching line.
        /// </summary>
        private static bool IsParameterTableFile(string zipLocalPath, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            using (var zip = ZipFile.Read(zipLocalPath))
            {
                var prmEntry = zip.FirstOrDefault(e => e.FileName.ToLower().EndsWith(".prm"));
                if (prmEntry == null)
                {
                    return false;
                }
                using (var entryStream = new MemoryStream())
                {
                    prmEntry.Extract(entryStream);
                    entryStream.Position = 0;
                    using (var reader = new StreamReader(entryStream))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.ToLower().StartsWith("table="))
                            {
                                var tableFile = line.Substring("table=".Length).Trim().Trim('"');
                                if (string.Equals(tableFile, fileName, StringComparison.OrdinalIgnoreCase))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        private string GetLocalZipFilePathByName(string fileName)
        {
            return ScriptLogicManager.GetLocalFilePath(fileName);
        }

        /// <summary>
        /// Only the first .prm entry is parsed; when the archive has none the result is null.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> GetParametersFromPrmFile()
        {
            var zipLocalPath = GetLocalZipFilePath();
            var memoryStreamDictionary = new Dictionary<string, MemoryStream>();

            using (var zip = ZipFile.Read(zipLocalPath))
            {
                foreach (var entry in zip)
                {
                    if (entry.FileName.ToLower().EndsWith(".prm"))
                    {
                        MemoryStream entryStream = new MemoryStream();
                        entry.Extract(entryStream);
                        entryStream.Position = 0;
                        return getParametersDictionary(entryStream);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The text is split on "[parameter:"; in each chunk the first CRLF-separated line minus
        /// its final character is the name, and each later line splits at its first '='. For
        /// example, "[parameter:City]" followed by Table="c.dat" gives name "City" mapping Table to
        /// "\"c.dat\"". A repeated name or key throws from Add or ToDictionary, and a line without
        /// '=' throws an index error.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> getParametersDictionary(MemoryStream ms)
        {
            string name;
            // parameter: dictionary, string -> string
            Dictionary<string, string> param;
            // parameter: dictionary, string -> (dictionary, string -> string)
            Dictionary<string, Dictionary<string, string>> paramArray =
                new Dictionary<string, Dictionary<string, string>>();


            ms.Position = 0;
            StreamReader sr = new StreamReader(ms);
            string block = sr.ReadToEnd().ToString();
            var prmList = block.Split(new string[] { "[parameter:" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var parameter in prmList)
            {
                var parameterLines = parameter.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                name = parameterLines[0].Remove(parameterLines[0].Length - 1);
                param =
                parameterLines.Skip(1).ToArray()
                    .ToDictionary(s => s.Split(new[] { '=' }, 2)[0], s => s.Split(new[] { '=' }, 2)[1]);
                paramArray.Add(name, param);
            }




            return paramArray;
        }


        List<String> getDATFiles(MemoryStream ms)
        {
            List<String> datfiles = new List<String>();
            string line;
            int counter = 0;
            ms.Position = 0;
            // Read the file and display it line by line. 
            System.IO.StreamReader file = new System.IO.StreamReader(ms);
            while ((line = file.ReadLine()) != null)
            {
                if (line.ToLower().StartsWith("table="))
                {
                    // Splitting on double quotes puts the text between the first two quotes at
                    // index 1, so Table="a.dat" yields a.dat.
                    datfiles.Add(line.Split('"', '"')[1]);
                }

                System.Console.WriteLine(line);
                counter++;
            }

            return datfiles;
        }
        /// <summary>
        /// Null when the header is missing or not an integer, which is passed on to
        /// ScriptLogicManager unchanged.
        /// </summary>
        private Nullable<int> Version
        {
            get
            {
                int version;

                if (!string.IsNullOrEmpty(HttpContext.Current.Request.Headers["Version"]) && int.TryParse(HttpContext.Current.Request.Headers["Version"], out version))
                {
                    return version;
                }
                return null;

            }
        }

        private ScriptLogicManager ScriptLogicManager
        {
            // A new manager is built on every access from the current ScriptID, session id and
            // Version; the field keeps only the latest one.
            get { _scriptLogicManager = new ScriptLogicManager(ScriptID, TypedSession.ExternalSessionID, Version, showAllScripts: true); return _scriptLogicManager; }
        }

        /// <summary>
        /// Returns false when there is no CRLF or the first line is empty; otherwise the
        /// comma-split header must have no duplicates and only legal names. For example,
        /// "id,name,id" fails on the duplicate and "1col" fails the pattern.
        /// </summary>
        private static bool IsColumnsValid(string newUpdatedString)
        {
            int lineIdx = newUpdatedString.IndexOf("\r\n");
            var firstLine = lineIdx >= 0 ? newUpdatedString.Substring(0, lineIdx) : "";

            var columns = firstLine.Length > 0 ? firstLine.Split(',') : null;
            if (columns != null && columns.Length != 0)
            {
                if (ContainsDuplicatedColumns(columns))
                {
                    return false;
                }
                if (ContainsIllegalCharactersOrEmpty(columns))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        private static bool ContainsDuplicatedColumns(string[] columns)
        {
            // Distinct uses ordinal, case-sensitive comparison, so "Name" and "name" count as
            // different columns.
            if (columns.Distinct().Count() != columns.Count())
            {
                return true;
            }
            return false;
        }

        private static bool ContainsIllegalCharactersOrEmpty(string[] columns)
        {
            //the column can't be null, must begin with a letter and compose of alphanumeric and underscore chars.
            Regex columnsPattern = new Regex(@"^[A-Za-z][A-Za-z0-9]*(?:_[A-Za-z0-9_]+)*$");
            foreach (var column in columns)
            {
                if (String.IsNullOrEmpty(column))
                {
                    return true;
                }
                else
                {
                    if (!columnsPattern.IsMatch(column))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
