<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.SelectData" %>
<%@ Register TagPrefix="uc" TagName="PALDataSetsTree" Src="~/PCWeb/PALDataSetsTree.ascx" %>
<%@ Register TagPrefix="uc" TagName="SelectRunResults" Src="~/PAL/SelectRunResults.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Select Data</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h3>Production data sets</h3>
    <asp:CheckBox ID="chkLinkedProduction" runat="server" AutoPostBack="true" Text="Only the data sets of the report's application" />
    <uc:PALDataSetsTree ID="PALDataSetsTree" runat="server" TridLinksEnabled="false" TridClientEventsEnabled="false" />
    <h3>Runs</h3>
    Test set <asp:TextBox ID="txtTestSetId" runat="server" /> <asp:Button ID="btnShowRuns" runat="server" Text="Show runs" OnClick="btnShowRuns_Click" />
    <uc:SelectRunResults ID="SelectRunResultsControl" runat="server" />
    <asp:Label ID="lblMessage" runat="server" />
    <asp:Button ID="btnOK" runat="server" Text="Add to report" OnClick="btnOK_Click" />
</form>
</body>
</html>
