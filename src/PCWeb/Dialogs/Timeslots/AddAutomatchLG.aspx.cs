/*
 * Dialog that adds or edits one automatch LG demand in a demand list kept in session. On first
 * load it fills a location combo, with an "Any" entry first, and a checkable attributes combo
 * built from host-property metadata. When a demandIndex query value is given, it then restores
 * that demand's amount, location and attributes from its filter string. The combos are built
 * before this restore step because restoring selects items that must already exist. btnOK_Click
 * encodes the selections back into the same filter format, appends or replaces the demand in the
 * session list, and calls the opening window before closing.
 */
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Locations;
using IXVEVO.PC.BL.Metadata;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.Presentation.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb.Dialogs.Timeslots
{
    public class AddAutomatchLG : iPCPage
    {
        protected UpdatePanel updatePanelTimeslots;
        protected Label lblReserve;
        protected RadNumericTextBox numericLgAmount;
        protected Label lblReserve2;
        protected Label lblLocation;
        protected RadComboBox cmbLocation;
        protected Label lblAttributes;
        protected RadComboBox cmbAttributes;
        protected HelpButton HelpButton1;
        protected Button btnOK;
        protected Button btnCancel;

        #region private members
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
                TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadComboBox), Skins.SilverLightSkin);
                TelerikSkinManagerUtility.RegisterTelerikSkin(Page, typeof(RadInputControl), Skins.SilverLightSkin);

                BuildLocationsCombo();
                BuildAttributesCombo();

                // Edit mode: the filter string holds entries such as
                // HOST_LOCATION_ID[12];HOST_PROP1[A And B]. For each entry, the text between its
                // first '[' and first ']' is taken, giving location "12" and host property "A And
                // B".
                if (!string.IsNullOrEmpty(this.DemandIndex))
                {
                    numericLgAmount.Value = this.Demands[int.Parse(this.DemandIndex)].Amount;
                    var filterArray = this.Demands[int.Parse(this.DemandIndex)].FilterString.Split(';');
                    var hostProperty = "";
                    var location = "";
                    foreach (var filter in filterArray)
                    {
                        if (filter.StartsWith("HOST_LOCATION_ID"))
                            location = filter.Substring(filter.IndexOf('[') + 1, filter.IndexOf(']') - filter.IndexOf('[') - 1);
                        if (filter.StartsWith("HOST_PROP1"))
                            hostProperty = filter.Substring(filter.IndexOf('[') + 1, filter.IndexOf(']') - filter.IndexOf('[') - 1);
                    }
                    // An empty location means the saved demand had no location filter, so the
                    // combo stays on the "Any" entry selected by BuildLocationsCombo.
                    if (location.Length > 0)
                    {
                        var index = cmbLocation.FindItemIndexByValue(location);
                        cmbLocation.SelectedIndex = index;
                    }
                    if (hostProperty.Length > 0)
                    {
                        // Attribute names are stored joined by " And ". They are split back apart
                        // and each combo item whose text matches exactly is checked, so "A And B"
                        // checks "A" and "B". Names with no matching item are skipped.
                        hostProperty = hostProperty.Replace(" And ", "/");
                        var hostPropertyArray = hostProperty.Split('/');
                        foreach (var property in hostPropertyArray)
                        {
                            var attributeItem = cmbAttributes.Items.FirstOrDefault(a => a.Text == property);
                            if (attributeItem != null)
                                attributeItem.Checked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 is the translated "Any" entry, an otherwise unset location object from the
        /// registry. btnOK_Click relies on this by writing a location filter only for indexes above
        /// 0.
        /// </summary>
        protected void BuildLocationsCombo()
        {
            List<ILocation> locationsList = new List<ILocation>();
            var locationBL = BLRegistry.Resolve<ILocationBL>();
            var defaultLocation = BLRegistry.Resolve<ILocation>();
            defaultLocation.Name = Translate("Any");
            locationsList.Add(defaultLocation);
            locationsList.AddRange(locationBL.Get());
            cmbLocation.DataSource = locationsList;
            cmbLocation.DataBind();
            cmbLocation.SelectedIndex = 0;
        }

        protected void BuildAttributesCombo()
        {
            IMetadataBL metadataBL = BLRegistry.Resolve<IMetadataBL>();

            // Get host properties list id from metadata business logic.            
            Fields fields = metadataBL.GetFields("LabHost");
            // Stays 0 if no LabHost field has the host-properties physical name. If several fields
            // match, the last one's list id is used.
            int hostPropertyListId = 0;
            foreach (Field field in fields)
            {
                if (field.PhysicalName == HostManager.HOST_PROPERTIES_PHYSICAL_FIELD_NAME)
                {
                    hostPropertyListId = (int)field.ListId;
                }
            }
            List list = metadataBL.GetList(hostPropertyListId);
            
            // Each list entry becomes a combo item whose text is the attribute name. That text is
            // what restoring matches against and what btnOK_Click writes into the filter.
            foreach (var attribute in list.Items)
            {
                cmbAttributes.Items.Add(new RadComboBoxItem(attribute));
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            var hostProperty = new List<string>();
            foreach (var hpItemText in cmbAttributes.CheckedItems.Select(a => a.Text))
            {
                hostProperty.Add(hpItemText);
            }

            // Example: location value 12 and checked attributes A and B give FilterString
            // "HOST_LOCATION_ID[12];HOST_PROP1[A And B];". With neither selected the string is
            // empty and the demand type is AnyLab.
            var location = cmbLocation.SelectedIndex > 0 ? string.Format("HOST_LOCATION_ID[{0}];", cmbLocation.SelectedValue) : "";
            var hostProp = hostProperty.Count > 0 ? string.Format("HOST_PROP1[{0}];", string.Join(" And ", hostProperty)) : "";
            var newDemand = new DemandApi()
            {
                Type = string.IsNullOrEmpty(location) && string.IsNullOrEmpty(hostProp) ? DemandType.AnyLab : DemandType.LabWithAttributes,
                Purposes = new List<DemandPurpose>() { DemandPurpose.AutomatchLG },
                Amount = (int)numericLgAmount.Value.Value,
                IsSystemDemand = false,
                FilterString = location + hostProp
            };
            // One context name per unit of amount, so an amount of 3 gives "LG1;LG2;LG3". An
            // amount of 0 or less gives an empty context.
            var demandContext = new List<string>();
            for (int i = 1; i <= newDemand.Amount; i++)                
                demandContext.Add(string.Format("LG{0}", i));
            newDemand.Context = string.Join(";", demandContext);

            var editProdcucts = !string.IsNullOrEmpty(this.DemandIndex);
            if (string.IsNullOrEmpty(this.DemandIndex))            
                this.Demands.Add(newDemand);            
            else
            {
                this.Demands.RemoveAt(int.Parse(this.DemandIndex));
                this.Demands.Insert(int.Parse(this.DemandIndex), newDemand);
            }

            // Braces are doubled because of string.Format. The opener's onCloseModelDialog
            // receives true after an edit and false after an add, and the dialog then closes
            // itself.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), string.Format("if(window.opener){{window.opener.onCloseModelDialog({0});}} else if(dialogArguments){{dialogArguments.onCloseModelDialog({0});}} self.close();", editProdcucts.ToString().ToLower()), true);
        }
        #endregion
        #region protected members


        /// <summary>
        /// Demand list read from the DemandsList session key; null if absent. This page only reads
        /// and modifies it, never creates it.
        /// </summary>
        protected IList<IDemandApi> Demands
        {
            get { return Session["DemandsList"] as IList<IDemandApi>; }
        }

        /// <summary>
        /// Index of the demand being edited; when empty or absent a new demand is added. Every use
        /// parses it with int.Parse.
        /// </summary>
        protected string DemandIndex
        {
            get { return Request.QueryString["demandIndex"]; }
        }
        #endregion
    }
}
