/*
 * Lists the operations named in an XML config file, builds an input row for each parameter of the
 * chosen operation, and on Execute calls the public method of the same name on PCRunTimeManagement
 * by reflection for the run in the query string. Page_Load parses the run id, fills the operation
 * list on the first request, and rebuilds the parameter table on every request so that the click
 * handler can read the rows. btnExecute_Click turns form values into typed arguments, invokes the
 * method, shows the return value, and writes out/ref values back into the controls. btnStop_Click
 * stops the run in two clicks, using the chosen stop options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.Reflection;
using System.ServiceModel;
using IXVEVO.PC.LTEM;
using System.Web.Configuration;
using IXVEVO.PC.LTEM.Services;

namespace IXVEVO.PC.Web.UI.RuntimeOperations
{
    public partial class RunTimeOperations : PageBase
    {
        // This is a static logger created for you.
        private static IXVEVO.LT.Logger.ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(RunTimeOperations));

        /// <summary>
        /// Resolved once, when the type is first used, from the RuntimeOperationsConfig app setting
        /// to a physical path; both LoadOperations and BuildTable reload the file from here.
        /// </summary>
        private static readonly string XML_CONFIG_PATH = System.Web.Hosting.HostingEnvironment.MapPath(WebConfigurationManager.AppSettings["RuntimeOperationsConfig"]);
        /// <summary>
        /// Run id for this request; it is always passed as the first argument of the invoked
        /// operation and is also used by performStop.
        /// </summary>
        private int _runId;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Parsed on every request, postbacks included; a missing or non-numeric runID makes
            // int.Parse throw before anything else runs.
            _runId = int.Parse(Request.QueryString["runID"]);
            if (!IsPostBack)
            {
                // The operation list is kept in view state, so it is filled only on the first
                // request.
                LoadOperations();
            }
            // Rows added in code are not kept across postbacks, so the table is rebuilt for the
            // current selection on every request; without this, btnExecute_Click would find only
            // the header row.
            BuildTable();

            // btnExecute_Click reads each parameter from a form field named after the control ID
            // with the suffix _hdn, not from the control itself.
            btnExecute.Attributes.Add("onclick", "javascript:frmOnExecute()");
        }

        private void LoadOperations()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the file is
            // loaded.
            xmlDoc.XmlResolver = null;

            xmlDoc.Load(XML_CONFIG_PATH);

            // Expects a root Operations element whose Operation children each carry a Name
            // attribute.
            XmlNodeList xmlNodeList = xmlDoc.SelectNodes("Operations/Operation");

            // The value "0" marks no selection; BuildTable and btnExecute_Click return early on
            // it.
            ddOperations.Items.Add(new ListItem(GetLocalResourceObject("SelectOperation").ToString(), "0"));

            // Keyed by name, so the list comes out in alphabetical order; a duplicate name makes
            // Add throw. The 256 is only the starting capacity.
            SortedList<string, string> list = new SortedList<string, string>(256);
            foreach (XmlNode node in xmlNodeList)
            {
                list.Add(node.Attributes["Name"].Value, node.Attributes["Name"].Value);
            }

            foreach (string val in list.Values)
            {
                // A ListItem built from one string uses it as both text and value, so
                // SelectedValue is the operation name.
                ddOperations.Items.Add(new ListItem(val));
            }
        }

        private void BuildTable()
        {
            if (ddOperations.SelectedValue == "0")
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(XML_CONFIG_PATH);

            XmlNode xmlNode = xmlDoc.SelectSingleNode("Operations/Operation[@Name='" + ddOperations.SelectedValue + "']");
            if (xmlNode != null)
            {
                // Parameters are the children of the operation's first child node, in signature
                // order after the run id; a missing Name, Type or dir attribute throws.
                foreach (XmlNode parameter in xmlNode.FirstChild.ChildNodes)
                {
                    // A missing DefaultValue becomes an empty string.
                    AddParameter(parameter.Attributes["Name"].Value, parameter.Attributes["Type"].Value, (parameter.Attributes["DefaultValue"] == null) ? "" : parameter.Attributes["DefaultValue"].Value, parameter.Attributes["dir"].Value);
                }
            }
        }

        protected void ddOperations_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClearParameters();
            BuildTable();
        }

        private void AddParameter(string name, string type, string defaultValue, string dir)
        {
            // Types beginning with "enum_" (any case) name an enum type after the prefix;
            // "enum_A.B" becomes the type name "A.B".
            bool isEnum = type.ToLower().StartsWith("enum_");

            TableRow tr = new TableRow();

            TableCell tc = new TableCell();
            tc.Text = name;
            tr.Cells.Add(tc);

            tc = new TableCell();
            // The type column holds the prefix-free type name, which btnExecute_Click reads back
            // to pick a conversion.
            tc.Text = (isEnum ? type.Substring(5) : type);
            tr.Cells.Add(tc);

            tc = new TableCell();

            WebControl cList;

            if (isEnum)
            {
                cList = new DropDownList();
                // Type.GetType returns null for a name it cannot resolve, and Enum.GetNames then
                // throws.
                string[] names = Enum.GetNames(Type.GetType(type.Substring(5)));
                // Each item's value is its index in the list, so the value equals the enum's
                // number only when the members are numbered 0, 1, 2 and so on.
                for (int i = 0; i < names.Length; i++)
                {
                    (cList as DropDownList).Items.Add(new ListItem(names[i], i.ToString()));
                }

                // Out parameters are shown disabled and get no default; in parameters preselect
                // the default, which must be an index string.
                if (dir == "out")
                {
                    (cList as DropDownList).Enabled = false;
                }
                else
                {
                    (cList as DropDownList).SelectedValue = defaultValue;
                }
            }
            else
            {
                cList = new TextBox();

                // String parameters get a multi-line box.
                if (type.ToLower() == "string")
                {
                    (cList as TextBox).TextMode = TextBoxMode.MultiLine;
                }

                if (dir == "out")
                {
                    (cList as TextBox).ReadOnly = true;
                    (cList as TextBox).BackColor = System.Drawing.Color.LightGray;
                }
                else
                {
                    (cList as TextBox).Text = defaultValue;
                }
            }

            // Parameter names must be unique within an operation, because they make up the control
            // IDs.
            cList.ID = "txt_" + name;
            tc.Controls.Add(cList);
            tr.Cells.Add(tc);

            tblParameters.Rows.Add(tr);
        }

        private void ClearParameters()
        {
            //remove rows
            while (tblParameters.Rows.Count > 1)
            {
                // Row 0 is the header row and is never removed.
                tblParameters.Rows.RemoveAt(tblParameters.Rows.Count - 1);
            }

            //clear return vlaue
            txtReturnValue.Text = string.Empty;
        }

        protected void btnExecute_Click(object sender, EventArgs e)
        {
            if (ddOperations.SelectedValue == "0")
            {
                return;
            }

            // A fresh manager instance is created for every call.
            object objr = new PCRunTimeManagement();
            // Looks up a public method by the displayed operation name; if no such method exists,
            // nothing happens.
            MethodInfo mi = objr.GetType().GetMethod(ddOperations.SelectedItem.Text);

            if (mi == null)
            {
                return;
            }

            // One slot per table row: slot 0, which matches the header row, holds the run id and
            // the rest hold the parameters in row order.
            object[] obja = new object[tblParameters.Rows.Count];

            obja[0] = _runId;

            for (int i = 1; i < tblParameters.Rows.Count; i++)
            {
                TableRow tr = tblParameters.Rows[i];
                string type = tr.Cells[1].Text;
                object val;

                // Null when the form field is absent.
                string str = Request.Form[tr.Cells[2].Controls[0].ID + "_hdn"];

                switch (type.ToLower())
                {
                    case "object":
                    case "string":
                        val = str;
                        break;
                    case "string[]":
                        // Array types are entered with ; as the separator, and empty entries are
                        // dropped, so "a;;b" gives {"a","b"}.
                        val = str.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        break;
                    case "int":
                        // A read-only box marks an out parameter, which gets a placeholder value
                        // instead of parsed input.
                        if (((TextBox)tr.Cells[2].Controls[0]).ReadOnly)
                        {
                            val = 0;
                        }
                        else
                        {
                            val = int.Parse(str);
                        }
                        break;
                    case "int[]":
                        // "1;2;3" becomes {1,2,3}; any entry that is not a number throws.
                        val = Array.ConvertAll(str.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries), Convert.ToInt32);
                        break;
                    case "short":
                        if (((TextBox)tr.Cells[2].Controls[0]).ReadOnly)
                        {
                            val = 0;
                        }
                        else
                        {
                            val = short.Parse(str);
                        }
                        break;
                    case "short[]":
                        val = Array.ConvertAll(str.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries), Convert.ToInt16);
                        break;
                    case "datetime":
                        if (((TextBox)tr.Cells[2].Controls[0]).ReadOnly)
                        {
                            val = DateTime.MinValue;
                        }
                        else
                        {
                            val = DateTime.Parse(str);
                        }
                        break;
                    case "bool":
                        if (((TextBox)tr.Cells[2].Controls[0]).ReadOnly)
                        {
                            val = false;
                        }
                        else
                        {
                            val = bool.Parse(str);
                        }
                        break;
                    case "long":
                        if (((TextBox)tr.Cells[2].Controls[0]).ReadOnly)
                        {
                            val = 0L;
                        }
                        else
                        {
                            val = long.Parse(str);
                        }
                        break;
                    case "char[]":
                        if (((TextBox)tr.Cells[2].Controls[0]).ReadOnly)
                        {
                            val = new char[] { };
                        }
                        else
                        {
                            // Each entry must be one character: "a;b" gives {'a','b'}.
                            val = Array.ConvertAll(str.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries), Convert.ToChar);
                        }
                        break;
                    // Any other type is treated as an enum; a disabled drop-down marks an out
                    // parameter and gets 0.
                    default:
                        try
                        {
                            string enumType = type;
                            string enumVal = str;

                            if ((!(tr.Cells[2].Controls[0] as DropDownList).Enabled))
                            {
                                enumVal = "0";
                            }

                            val = Enum.ToObject(Type.GetType(enumType),
                                int.Parse(enumVal));
                        }
                        catch
                        {
                            // Any failure leaves a plain object, which Invoke rejects, so the
                            // error text below is shown.
                            val = new object();
                        }
                        break;

                }

                obja[i] = val;
            }

            object retVal;

            try
            {
                // Invoke writes out and ref results back into obja, and the loop at the end reads
                // them from there.
                retVal = mi.Invoke(objr, obja);
            }
            catch
            {
                // Any exception, from a bad argument or from the operation itself, shows the
                // localized error text as the result.
                retVal = GetLocalResourceObject("ErrorOccured").ToString();
            }

            // Invoke returns null for a void method, which is shown as "void" rather than "null".
            if (mi.ReturnType == typeof(void) && retVal == null)
            {
                txtReturnValue.Text = "void";
            }
            else if (retVal == null)
            {
                txtReturnValue.Text = "null";
            }
            else if (retVal.GetType().IsArray)
            {
                string displayValue = "";
                for (int i = 0; i < (retVal as Array).Length; i++)
                {
                    // An int[] {1,2} is shown as "1;2;", with a separator after the last item.
                    displayValue += (retVal as Array).GetValue(i).ToString() + ";";
                }
                txtReturnValue.Text = displayValue;
            }
            else
            {
                txtReturnValue.Text = retVal.ToString();
            }

            //recalculate ref values
            for (int i = 1; i < tblParameters.Rows.Count; i++)
            {
                // Copies the argument values back into the controls so that out and ref results
                // become visible. An enum value is matched by its name text, and a name that is
                // not found gives index -1, which clears the selection.
                TableRow tr = tblParameters.Rows[i];

                if (tr.Cells[2].Controls[0] is DropDownList)
                {
                    ((DropDownList)tr.Cells[2].Controls[0]).SelectedIndex = ((DropDownList)tr.Cells[2].Controls[0]).Items.IndexOf(((DropDownList)tr.Cells[2].Controls[0]).Items.FindByText(obja[i].ToString()));
                }
                else
                {
                    ((TextBox)tr.Cells[2].Controls[0]).Text = obja[i].ToString();
                }
            }
        }

        /// <summary>
        /// Sets the timeslot flag first and then stops the test; slashTS true maps to Leave and
        /// false to Free.
        /// </summary>
        private void performStop(
            bool slashTS,
            IXVEVO.PC.LT.Model.StopMode stopNow,
            IXVEVO.PC.LT.Model.PostRunAction postRunAct
            )
        {
            var manager = new PCRunTimeManagement();
            manager.SetSlashTimeslotFlag(_runId,
                (slashTS) ? IXVEVO.PC.LT.Model.PostRunTimeSlotActions.Leave : IXVEVO.PC.LT.Model.PostRunTimeSlotActions.Free);

            // The stop call needs the run's QcRunId, which is taken from the cached run context,
            // not the page's run id.
            var runContext = RunCacheManager.Instance.GetRunContext(_runId);
            var executionManager = new PCExecutionManagement();
            executionManager.StopLoadTest(runContext.QcRunId, stopNow, postRunAct);
        }

        /// <summary>
        /// Returns an empty string when the parameter is missing or decryption throws; both cases
        /// are logged rather than raised.
        /// </summary>
        private string DecryptRequestQueryStringParam(ORCHIDSECURITYLib.Crypto crypto, string paramName)
        {
            _logger.Entry("DecryptRequestQueryStringParam");
            _logger.Debug("paramName=" + paramName);

            string decryptedValue = string.Empty;

            string encValue = Request.QueryString[paramName];

            if (string.IsNullOrEmpty(encValue))
            {
                _logger.Error("Parameter " + paramName + " not on query string!");
            }
            else
            {
                try
                {
                    _logger.Debug(paramName + "=" + encValue);
                    decryptedValue = crypto.Decrypt(encValue);
                    _logger.Debug(paramName + "=" + decryptedValue);
                }
                catch (Exception exception)
                {
                    _logger.Error("Exception on decrypting " + paramName + "! paramValue=" + encValue, exception);
                }
            }

            _logger.Exit("DecryptRequestQueryStringParam");
            return decryptedValue;
        }

        /// <summary>
        /// Leaves runID at 0 when decryption fails or the decrypted text is not an integer.
        /// </summary>
        private void ExtractRequestQueryStringParams(out int runID)
        {
            _logger.Entry("ExtractRequestQueryStringParams");

            runID = 0;

            _logger.Debug("Request.QueryString=" + Request.QueryString);

            string paramName = "runID";
            var crypto = new ORCHIDSECURITYLib.CryptoClass();

            // The crypto object is wrapped in a scope for the duration of the decrypt call.
            using (new IXVEVO.PC.Common.InteropServices.ComObjectScope(crypto))
            {
                try
                {
                    runID = int.Parse(DecryptRequestQueryStringParam(crypto, paramName));
                }
                catch (Exception exception)
                {
                    _logger.Error("Exception!", exception);
                }
            }

            _logger.Exit("ExtractRequestQueryStringParams");
            return;
        }

        protected void btnStop_Click(object sender, EventArgs e)
        {
            // Works in two steps: if the caption has "..." after its first character, a click only
            // changes the caption and enables the stop options; otherwise the click locks the
            // options and buttons and stops the run.
            if (btnStop.Text.IndexOf(@"...") > 0)
            {
                btnStop.Text = GetLocalResourceObject("Stop").ToString();
                rblStopOptions.Enabled = true;
                cbSlashTS.Enabled = true;
                cbStopNow.Enabled = true;
            }
            else
            {
                btnStop.Text = GetLocalResourceObject("StopOptions").ToString();
                rblStopOptions.Enabled = false;
                cbSlashTS.Enabled = false;
                cbStopNow.Enabled = false;
                btnStop.Enabled = false;
                btnExecute.Enabled = false;

                // A checked box gives 1 and an unchecked box gives 0, cast to StopMode; the
                // selected radio value is parsed as an int and cast to PostRunAction.
                performStop(cbSlashTS.Checked,
                    (IXVEVO.PC.LT.Model.StopMode)Convert.ToInt32(cbStopNow.Checked),
                    (IXVEVO.PC.LT.Model.PostRunAction)Convert.ToInt32(rblStopOptions.SelectedValue));
            }
        }
    }
}
