/*
 * Serves MI listener data to script callers: a paged listener list, the load generators connected
 * to each listener, a selection setter, a CSV export sent back as a download, and an
 * edit-permission check. Listeners come from the session's MI listener presenter and are filtered
 * into _mIListenerList on first use. The map of connected load generators is fetched from the lab
 * server through an ILabProxy and cached on the presenter's ConnectedList. Later calls reuse that
 * cache until a refresh clears it. The export reads both collections, writes a file under a
 * session-local folder and streams it through DownloadString.
 */
using IXVEVO.PC.PCS;
using IXVEVO.PC.Web.UI.UserSite.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Script.Services;

namespace IXVEVO.PC.Web.UI.UserSite.Services
{
    /// <summary>
    /// Summary description for MiListenerService
    /// </summary>
    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ScriptService]
    public class MiListenerService : System.Web.Services.WebService
    {
        /// <summary>
        /// Maps a listener Id to its connected load generators; it is filled from the proxy or
        /// pointed at the presenter's ConnectedList, and the presenter copy is the one shared
        /// across calls.
        /// </summary>
        private Dictionary<int, List<MILConnectedLG>> _connectedList = new Dictionary<int, List<MILConnectedLG>>();

        /// <summary>
        /// WebMethod(true) sets EnableSession, so each call here runs with ASP.NET session state
        /// available.
        /// </summary>
        [WebMethod(true)]
        public Object GetMiListenerData( int startIndex, int maximumRows,
            string sortExpressions,
            Web.Presentation.ColumnFilter[] columnFilters,
           string context,bool IsRefresh=false)
        {
            var query = mIListenerList;
            // A refresh drops the presenter's cached map first, so the call below refetches it;
            // the listener list itself is not reloaded.
            if (IsRefresh)
            {
                TypedSession.iPCPresenter.GetMiListenerPresenter().ConnectedList = null;
                GetConnectedeLGList(true);
            }
            
            // count is the full list size so the caller can page; e.g. startIndex 20 and
            // maximumRows 10 over 45 listeners gives count 45 and items 20 to 29, and a start past
            // the end gives no items.
            return new { count = query.Count, items = query.Skip(startIndex).Take(maximumRows) };

            
        }

        [WebMethod(true)]
        public Object GetConnectedeLGList(bool IsRefresh = false)
        {
            var presenter = TypedSession.iPCPresenter.GetMiListenerPresenter();
            // The refresh sends every listener Id to the lab server in one call and stores the
            // result in both the field and the presenter, so later calls and the export see the
            // same map.
            if (IsRefresh)
            {
                using (ILabProxy proxy = LabProxyFactory.GetProxy(UtilsHelper.PcServerUri))
                {
                    var MILIds = new List<int>();
                    MILIds.AddRange(mIListenerList.Select(item => item.Id));
                    _connectedList = proxy.GetConnectedLGsPerMIL(MILIds);
                    presenter.ConnectedList = _connectedList;
                }
                
                // Keys and values go back as two sequences; a Dictionary enumerates both in the
                // same order, so the caller can pair them by index.
                return new { keys = _connectedList.Keys, values = _connectedList.Values };

            }
            else
            {
                // Without a refresh, connectedList returns the presenter's cached map and fetches
                // it only if none is cached yet.
                return new { keys = connectedList.Keys, values = connectedList.Values };
            }

        }

        [WebMethod(true)]
        public void SetSelectedMiListener(int ID)
        {
            var presenter = TypedSession.iPCPresenter.GetMiListenerPresenter();
            presenter.SetSelectedMiListener(ID);
        }

        [WebMethod(true)]
        public void ExportToCsvFile()
        {
            string workingDir = "";
            // With ExternalSessionID in session, the folder is the same for that session;
            // otherwise a new GUID in N format (32 hex digits, no hyphens) gives a new folder for
            // this call.
            if (Session["ExternalSessionID"] != null)
            {
                workingDir = DownloadManager.GetSessionLocalPath(Session["ExternalSessionID"].ToString()) + @"\MIL";


            }
            else
            {
                workingDir = DownloadManager.GetSessionLocalPath(Guid.NewGuid().ToString("N")) + @"\MIL";

            }
            // The name carries a timestamp to the second and starts with a backslash, so plain
            // concatenation with workingDir forms the path here and in DownloadString.
            string file = @"\MILexport" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".csv";
            if (!Directory.Exists(workingDir))
                Directory.CreateDirectory(workingDir);

            // An existing file of the same name is deleted so the text below starts from empty;
            // File.AppendAllText creates the file again when it is missing.
            if (File.Exists(workingDir + file) == false)
            {
                File.Create(workingDir + file).Close();

            }
            else
            {
                File.Delete(workingDir + file);
            }
            string delimiter = ",";

            StringBuilder str = new StringBuilder();

            str.AppendLine(DateTime.Now.ToString("dd/MM/yyyy-HH:mm:ss"));
            // After a timestamp line and this four-column header, each listener gets one row with
            // name, IP and purpose, followed by one row per connected load generator.
            str.AppendLine("MI Listener Name" + delimiter + "Public IP" + delimiter + "Purpose" + delimiter + "Connected LG's");
            if (connectedList != null && connectedList.Count > 0)
            {
                foreach (var val in connectedList)
                {
                    var key = val.Key;
                    // Listeners are matched to map keys by a linear scan, so only listeners that
                    // appear in the map get a row, in the map's order.
                    for (int i = 0; i < mIListenerList.Count; i++)
                    {
                        if (mIListenerList[i].Id == key)
                        {

                            string name = mIListenerList[i].Name;
                            string ip = mIListenerList[i].Ip;
                            string purpose = mIListenerList[i].MIPurpose;
                            str.AppendLine(name + delimiter + ip + delimiter + purpose + delimiter);

                        }

                    }
                    foreach(var element in val.Value)
                    {
                        // Three leading delimiters put the generator name in the fourth column;
                        // e.g. listener A with g1 and g2 yields "A,ip,purpose," then ",,,g1" and
                        // ",,,g2".
                        str.AppendLine(delimiter+ delimiter + delimiter + element.Name);
                    }
                }
            }
            File.AppendAllText(workingDir + file, str.ToString());
            this.DownloadString(workingDir, file);
        }
            

        private IList<Model.Api.IMIListener> _mIListenerList = new List<Model.Api.IMIListener>();
        public IList<Model.Api.IMIListener> mIListenerList
        {
            
            get
            {
                // The load runs only while the list is empty, so if nothing but Id 1000 comes back
                // it is repeated on each access.
                if (_mIListenerList.Count == 0)
                {
                    foreach (var item in TypedSession.iPCPresenter.GetMiListenerPresenter().GetAll().ToList())
                    {
                        // Id 1000 is left out here, and so also from the paging count, the proxy
                        // query and the export.
                        if (item.Id != 1000)
                        {
                            if (_mIListenerList != null)
                            {
                                _mIListenerList.Add(item);
                            }
                        }
                    }
                }
                return _mIListenerList;

            }

        }

        public void DownloadString(String filePath,string fileName)
        {
            try
            {
                // Clearing the buffer leaves only the file bytes after the headers, and End stops
                // further output once the flush has sent them.
                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.ClearContent();
                HttpContext.Current.Response.ContentType = "text/csv";
                // The header gets just the file name, not the full path, with each character
                // outside the allowed set percent-encoded.
                HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + ToHexString(Path.GetFileName(fileName)) + "\";");
                HttpContext.Current.Response.TransmitFile(filePath + fileName);

                HttpContext.Current.Response.Flush();
                HttpContext.Current.Response.End();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        protected static string ToHexString(string s)
        {
            var chars = s.ToCharArray();
            var r = new StringBuilder();

            // Each character outside the allowed set becomes %-escapes of its UTF-8 bytes; e.g.
            // "MI export.csv" becomes "MI%20export.csv".
            for (int i = 0; i < chars.Length; i++)
            {
                if (NeedToEncode(chars[i]) == true)
                {
                    var res = ToHexString(chars[i]);
                    r.Append(res);
                }
                else
                {
                    r.Append(chars[i]);
                }
            }
            return r.ToString();
        }

        private static bool NeedToEncode(char chr)
        {
            // This punctuation and ASCII letters and digits pass unchanged; any other ASCII
            // character, such as space, quote or backslash, is encoded.
            string str = "$-_.+!*'(),@=&";
            // Every char above 127 is encoded, so IsLetterOrDigit below only decides for ASCII.
            if (chr > 127)
                return true;
            if (char.IsLetterOrDigit(chr) || str.IndexOf(chr) >= 0)
                return false;

            return true;
        }

        private static string ToHexString(char chr)
        {
            var enc = new System.Text.UTF8Encoding();
            // The char is turned into UTF-8 bytes and each byte is written as % plus lower-case
            // hex; e.g. "é" gives bytes C3 A9 and so "%c3%a9".
            var encodedBytes = enc.GetBytes(chr.ToString());

            var r = new StringBuilder();
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                r.AppendFormat("%{0}", Convert.ToString(encodedBytes[i], 16));
            }
            return r.ToString();
        }

        [WebMethod(true)]
        public bool IsAllowMIL() {

            try {
              

                // The check runs inside an impersonation scope built from the DEFAULT and
                // LAB_PROJECT names, and the scope is disposed when the method returns.
                using (new BL.Authentication.UserImpersonationScope("DEFAULT", "LAB_PROJECT"))
                {
                    var authorizationManager = BL.BLRegistry.Resolve<BL.Authorization.IAuthorizationManager>();
                    return authorizationManager.IsAuthorized("MIListener", BL.Authorization.PermissionTypes.Edit);
                }
            }
            catch (Exception) {
                // Any failure while impersonating, resolving or checking is reported as no
                // permission, not as an error.
                return false;

            }
            
        }


        /// <summary>
        /// This does the same fetch as the refresh branch of GetConnectedeLGList, but only when the
        /// presenter holds no map; otherwise the field is pointed at the presenter's map.
        /// </summary>
        public Dictionary<int, List<MILConnectedLG>> connectedList
        {
            get
            {
                var presenter = TypedSession.iPCPresenter.GetMiListenerPresenter();
                if (presenter.ConnectedList == null)
                {
                    using (ILabProxy proxy = LabProxyFactory.GetProxy(UtilsHelper.PcServerUri))
                    {
                        var MILIds = new List<int>();
                        MILIds.AddRange(mIListenerList.Select(item => item.Id));
                   _connectedList = proxy.GetConnectedLGsPerMIL(MILIds);
                        presenter.ConnectedList = _connectedList;
                    }
                }
                else
                {
                    _connectedList = presenter.ConnectedList;
                }
                return _connectedList;

            }
        }

    }

}
