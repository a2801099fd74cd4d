<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.SLA.CalculateSLA" %>
<%@ Register TagPrefix="pc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <table>
        <tr id="titleRow" runat="server"><td><h3><asp:Label ID="lblSLACalculationTitle" runat="server" Text="Recalculate SLA" /></h3></td></tr>
    </table>
    <asp:UpdatePanel ID="SlaCalcUpdatePanel" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <pc:SLACalculationCtrl ID="SLACalcCntrl" runat="server" />
            <telerik:RadProgressManager ID="SLAProgressManager" runat="server" />
            <telerik:RadProgressArea ID="SLAProgressArea" runat="server" />
            <asp:HiddenField ID="State" runat="server" />
            <asp:Panel ID="OperationSuccessPanel" runat="server" Visible="false">
                <asp:Image ID="imgSuccess" runat="server" ImageUrl="~/Images/blank.gif" />
                <asp:Label ID="lblOperationCompleted" runat="server" Text="The SLA calculation is complete." />
                <asp:Label ID="lblSuccessStatus" runat="server" Text="Succeeded" />
                <asp:LinkButton ID="btnShowReport" runat="server" Text="Show the SLA report" />
            </asp:Panel>
            <telerik:RadWindowManager ID="SLAWindowManager" runat="server" />
            <asp:Panel ID="OperationFailedPanel" runat="server" Visible="false">
                <asp:Image ID="imgFailure" runat="server" ImageUrl="~/Images/blank.gif" />
                <asp:Label ID="lblOperationCompleted2" runat="server" Text="The SLA calculation ended." />
                <asp:Label ID="lblFailureStatus" runat="server" Text="Failed" />
                <asp:Label ID="lblFailureMessage" runat="server" />
            </asp:Panel>
            <div id="divActionsPane" runat="server">
                <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
                <asp:Button ID="btnCalcSLA" runat="server" Text="Calculate SLA" OnClick="OnCalcSLAClick" />
                <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
                <asp:Button ID="btnShowProgress" runat="server" Text="Show progress" OnClick="OnMonitorProgressClick" style="display:none" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
