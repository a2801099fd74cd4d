/*
 * Renders a step flow as two table rows: step icons with arrow cells between them, and step names
 * below. Page_Load first takes the chosen step from the posted hidPALFlowStepIndex field into
 * IPC.SelectedPALFlowStep, so both rows show it as current. Both builders walk the same
 * PALFlowSteps values and add a spacer cell between steps, so names line up under icons. The
 * current step is not clickable, while other steps call updatePALFlowStep with their ID. Only step
 * 0 has an info text.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.Presentation.Common;
using IXVEVO.PC.Web.Presentation.Layout;
using IXVEVO.PC.Web.UI.UserSite.Images;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class PALFlow : iPCViewControl
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // An empty field keeps the stored step. A non-numeric value makes int.Parse throw.
            if (!string.IsNullOrEmpty(Request.Form["hidPALFlowStepIndex"]))
            {
                IPC.SelectedPALFlowStep = int.Parse(Request.Form["hidPALFlowStepIndex"]);
            }
            // Must run after the step is updated, since both rows mark the current step as they
            // are built.
            BuildFlowIcons();
            BuildFlow();

            ShowFlowStepInfo();

        }

        private void ShowFlowStepInfo()
        {
            lblFlowInfo.Text = string.Empty;
            // The label is cleared first, so every step except 0 shows no info text.
            if (IPC.SelectedPALFlowStep == 0)
            {
                lblFlowInfo.Text = Translate("Step_0");
            }
        }

        private void BuildFlowIcons()
        {
            TableRow iconRow = new TableRow();

            ICollection<FlowStep> flowSteps = IPC.PCWebItemHelper.PALFlowSteps.Values;
            // Counts down so the last step gets no arrow. With 4 steps the counter becomes 3, 2,
            // 1, 0, so arrows follow only the first three icons.
            int lastDivID = flowSteps.Count;
            foreach (FlowStep palFlowStep in flowSteps)
            {
                lastDivID--;

                TableCell flowTabCell = new TableCell();
                flowTabCell.HorizontalAlign = HorizontalAlign.Center;
                ImageButton imgBtn = new ImageButton();
                imgBtn.ImageUrl = string.Format("{0}{1}", "~/PCWeb/Images/PALFlow/", palFlowStep.Icon);
                // Step 0's tooltip is anchored "bottom right" and others "bottom center", using
                // the same rule as in BuildFlow.
                var flowToolTipPositionStyling = palFlowStep.ID == 0 ? "bottom right" : "bottom center";
                imgBtn.Attributes["onmouseover"] = string.Format("showPalFlowToolTip(this, '{0}' );", flowToolTipPositionStyling);
                imgBtn.Attributes["tip"] = palFlowStep.Description;
                flowTabCell.Controls.Add(imgBtn);
                flowTabCell.Width = Unit.Pixel(86);
                flowTabCell.Height = Unit.Pixel(58);

                if (IPC.SelectedPALFlowStep == palFlowStep.ID)
                {
                    // The current step's icon cancels its own click and gets the selected
                    // background, so clicking it posts nothing.
                    imgBtn.OnClientClick = "return false;";
                    flowTabCell.Style.Add("background-image", "url(Images/PALFlow/step_bg_selected.png)");
                }
                else
                {
                    imgBtn.OnClientClick = string.Format("updatePALFlowStep(this, {0})", palFlowStep.ID);
                }

                iconRow.Cells.Add(flowTabCell);

                if (lastDivID > 0)
                {
                    flowTabCell = new TableCell();
                    flowTabCell.VerticalAlign = VerticalAlign.Middle;
                    flowTabCell.HorizontalAlign = HorizontalAlign.Center;
                    flowTabCell.Width = Unit.Pixel(45);
                    System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();
                    img.ImageUrl = ConstImages.FlowArrow;

                    flowTabCell.Controls.Add(img);
                    iconRow.Cells.Add(flowTabCell);
                }
            }

            tblFlow.Rows.Add(iconRow);

        }

        private void BuildFlow()
        {
            TableRow flowRow = new TableRow();
            ICollection<FlowStep> flowSteps = IPC.PCWebItemHelper.PALFlowSteps.Values;

            int lastDivID = flowSteps.Count;
            foreach (FlowStep palFlowStep in flowSteps)
            {
                lastDivID--;

                TableCell flowTabCell = new TableCell();
                flowTabCell.Width = Unit.Pixel(86);
                flowTabCell.VerticalAlign = VerticalAlign.Top;
                flowTabCell.Style.Add("text-align", "center");
                var flowToolTipPositionStyling = palFlowStep.ID == 0 ? "bottom right" : "bottom center";
                // The current step shows as a plain label. Other steps are links that switch step
                // on the client.
                if (IPC.SelectedPALFlowStep == palFlowStep.ID)
                {
                    Label lblName = new Label();
                    lblName.Attributes["onmouseover"] = string.Format("showPalFlowToolTip(this, '{0}' );", flowToolTipPositionStyling);
                    lblName.Attributes["tip"] = palFlowStep.Description;
                    lblName.Text = palFlowStep.Name;
                    flowTabCell.Controls.Add(lblName);

                }
                else
                {
                    LinkButton btn = new LinkButton();
                    btn.CssClass = "ActionLink";
                    btn.Text = palFlowStep.Name;
                    btn.OnClientClick = string.Format("updatePALFlowStep(this, {0})", palFlowStep.ID);
                    btn.Attributes["onmouseover"] = string.Format("showPalFlowToolTip(this, '{0}' );", flowToolTipPositionStyling);
                    btn.Attributes["tip"] = palFlowStep.Description;
                    flowTabCell.Controls.Add(btn);

                }

                flowRow.Cells.Add(flowTabCell);

                // An empty cell sits under each arrow cell, so each name stays in the same column
                // as its icon.
                if (lastDivID > 0)
                {
                    flowTabCell = new TableCell();
                    flowRow.Cells.Add(flowTabCell);
                }
            }

            tblFlow.Rows.Add(flowRow);
        }
    }
}
