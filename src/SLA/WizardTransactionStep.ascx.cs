/*
 * Lets the user pick which transactions a new SLA definition covers by moving names between an
 * available list and a selected list. On each load that was not caused by a transfer, both lists
 * are rebuilt from the scripts' transactions and the definition's current ones. After a transfer,
 * the definition is brought in line with what the two lists now hold. Only percentile and
 * complex-load definitions are handled; for any other type the lists stay empty and the definition
 * is untouched.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.LoadTest.SLA;
using Telerik.Web.UI;
using IXVEVO.LT.Common;

namespace IXVEVO.PC.Web.UI.UserSite.SLA
{
    public partial class WizardTransactionStep : SLAManageLoadTestUserControlBase
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            listAvailableTransactions.AllowTransfer = true;
            // Rebuilt from the definition, except on a transfer, whose items and selection come back with the post.
            if (Request.Form["__EVENTTARGET"] != listAvailableTransactions.UniqueID)
            {
                listAvailableTransactions.Items.Clear();
                listSelectedTransactions.Items.Clear();
                InitTransactionsList();
            }
            // Attached on every request, transfer postbacks included, because the handler must be
            // wired again before the Transferred event can be raised.
            listAvailableTransactions.Transferred += new RadListBoxTransferredEventHandler(ListAvailableTransactionsTransferred);
        }

        void ListAvailableTransactionsTransferred(object sender, RadListBoxTransferredEventArgs e)
        {
            ITransaction slaDef = null;
            SLAType selectedSLAType = Wizard.GetDesignLoadTest.SLA.NewSLADefinition.SLAType;
            // Only these two types are read as ITransaction; any other type, or a failed cast,
            // leaves slaDef null and the handler does nothing.
            switch (selectedSLAType)
            {
                case SLAType.Percentile:
                    slaDef = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as SLAPercentileDefinition;
                    break;
                case SLAType.ComplexLoad:
                    slaDef = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as SLAComplexLoadDefinition;
                    break;
                default:
                    break;
            }

            if (slaDef != null)
            {
                // Every available name is removed, not just moved items, so both directions work:
                // with definition {A,B} and B moved back, available is {B,C} and selected {A},
                // leaving {A}.
                foreach (RadListBoxItem item in listAvailableTransactions.Items)
                {
                    string trnsName = item.Text;
                    slaDef.RemoveTransaction(trnsName);
                }
            }

            if (slaDef != null)
            {
                foreach (RadListBoxItem item in listSelectedTransactions.Items)
                {
                    string TransName = item.Text;
                    // Skips names already in the definition so none is added twice.
                    if (!(slaDef.ContainsTransaction(TransName)))
                    {
                        slaDef.AddTransaction(TransName);
                    }
                }
            }
        }

        private void InitTransactionsList()
        {

            SLAHelper helper = new SLAHelper(LoadTestObject);

            helper.DownloadSLAScripts(TypedSession.ExternalSessionID);

            ITransaction slaDef = null;

            switch (Wizard.GetDesignLoadTest.SLA.NewSLADefinition.SLAType)
            {
                case SLAType.Percentile:
                    slaDef = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as SLAPercentileDefinition;
                    break;
                case SLAType.ComplexLoad:
                    slaDef = Wizard.GetDesignLoadTest.SLA.NewSLADefinition as SLAComplexLoadDefinition;
                    break;
                default:
                    break;
            }

            if (slaDef != null)
            {
                foreach (string availableTransaction in helper.AllTransactions)
                {
                    // Names already in the definition are left out, so no name appears in both
                    // lists.
                    if (!(slaDef.ContainsTransaction(availableTransaction)))
                    {
                        listAvailableTransactions.Items.Add(new RadListBoxItem(availableTransaction));
                    }
                }

                // The selected list comes from the definition itself, so it can hold names that
                // AllTransactions lacks.
                foreach (string selectedTransaction in slaDef.GetTransactions)
                {
                    listSelectedTransactions.Items.Add(new RadListBoxItem(selectedTransaction));
                }
            }
        }

    }
}
