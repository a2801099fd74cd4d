<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.SLA.WizardStartStep" %>
<h3><asp:Label ID="Title" runat="server" Text="Service Level Agreement" /></h3>
<p><asp:Literal ID="litIntro" runat="server" Text="This wizard defines a goal that the runs of the test must meet: choose a measurement, the transactions it covers and its thresholds." /></p>
<asp:CheckBox ID="cbSkipThisPage" runat="server" Text="Skip this page next time" AutoPostBack="true" />
<asp:HiddenField ID="hidClickedCheckBox" runat="server" />
