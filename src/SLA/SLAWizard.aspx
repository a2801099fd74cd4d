<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.SLA.SLAWizard" %>
<%@ Register TagPrefix="uc" TagName="Start" Src="~/SLA/WizardStartStep.ascx" %>
<%@ Register TagPrefix="uc" TagName="Measurement" Src="~/SLA/WizardMeasurementStep.ascx" %>
<%@ Register TagPrefix="uc" TagName="Transaction" Src="~/SLA/WizardTransactionStep.ascx" %>
<%@ Register TagPrefix="uc" TagName="Thresholds" Src="~/SLA/WizardThresholdsStep.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <script type="text/javascript">
        // The introduction step's check box notes that the user clicked it, so the step stores the choice.
        function SetClickedCheckbox(name) {
            var inputs = document.getElementsByTagName('input');
            for (var i = 0; i < inputs.length; i++) {
                if (/_hidClickedCheckBox$/.test(inputs[i].id)) inputs[i].value = name;
            }
        }
    </script>
    <asp:Wizard ID="SLAWizardSteps" runat="server" DisplaySideBar="false" OnFinishButtonClick="OnFinish">
        <WizardSteps>
            <asp:WizardStep ID="StartStep" runat="server" StepType="Start"><uc:Start ID="WizardStartStep" runat="server" /></asp:WizardStep>
            <asp:WizardStep ID="MeasurementStep" runat="server" StepType="Step"><uc:Measurement ID="WizardMeasurementStep" runat="server" /></asp:WizardStep>
            <asp:WizardStep ID="TransactionStep" runat="server" StepType="Step"><uc:Transaction ID="WizardTransactionStep" runat="server" /></asp:WizardStep>
            <asp:WizardStep ID="ThresholdsStep" runat="server" StepType="Finish"><uc:Thresholds ID="WizardThresholdsStep" runat="server" /></asp:WizardStep>
        </WizardSteps>
    </asp:Wizard>
</asp:Content>
