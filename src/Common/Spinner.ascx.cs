/*
 * Renders a labeled numeric spinner by copying its public settings into the markup controls on the
 * first load only. None of these assignments run on postbacks, so changes made to the properties
 * then are not applied here. Step, modulo, the postback flag and the width are carried as
 * attributes or style on divSpinner.
 */
using System;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Platform.Common;

namespace IXVEVO.PC.Web.UI.UserSite.Common
{
    public class Spinner : System.Web.UI.UserControl
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl divSpinner;
        protected System.Web.UI.WebControls.Label lblSpinerText;
        protected System.Web.UI.WebControls.Label txtValue;
        protected System.Web.UI.WebControls.HiddenField hidValue;

        public string SpinnerText { get; set; }
        public int SpinnerValue { get; set; }
        public int Step { get; set; }
        public int Modulo { get; set; }
        public bool DoPostbackOnChange { get; set; }
        public int WidthInPixels { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                lblSpinerText.Text = this.SpinnerText;
                // Zero or negative values leave hidValue and txtValue as the markup set them.
                // Single digits get a leading zero: 7 shows as "07" while the hidden field holds
                // "7", and 12 shows as "12".
                if (this.SpinnerValue > 0)
                {
                    hidValue.Value = this.SpinnerValue.ToString();
                    txtValue.Text = this.SpinnerValue < 10 ? "0" + this.SpinnerValue : this.SpinnerValue.ToString();
                }
                if (Step > 0)
                {
                    divSpinner.Attributes["step"] = Step.ToString();
                }
                if (Modulo > 0)
                {
                    divSpinner.Attributes["modulo"] = Modulo.ToString();
                }
                // This is always written, as "True" or "False", whereas step and modulo are
                // omitted when they are not positive.
                divSpinner.Attributes["postback"] = DoPostbackOnChange.ToString();
                if (WidthInPixels > 0)
                {
                    // For example, a WidthInPixels of 120 gives a width of "120px".
                    divSpinner.Style[System.Web.UI.HtmlTextWriterStyle.Width] = string.Format("{0}px", WidthInPixels);
                }
            }
        }
    }
}
