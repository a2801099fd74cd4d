<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.ChooseResults" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblProject" runat="server" Text="Project:" />
    <telerik:RadComboBox ID="ddlProjects" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Projects_SelectedIndexChanged" />
    <asp:Label ID="lblTestSet" runat="server" Text="Test set:" />
    <asp:PlaceHolder ID="placeHolderSelectTestSet" runat="server" />
    <asp:Label ID="lblLoadTest" runat="server" Text="Test:" />
    <telerik:RadComboBox ID="ddlLoadTests" runat="server" OnSelectedIndexChanged="LoadTest_SelectedIndexChanged" />
    <asp:ImageButton ID="imgBtnGo" runat="server" AlternateText="Go" OnClick="imgBtnGo_Click" />
    <asp:UpdatePanel ID="UpdatePanelGrid" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnItemCreated="ListItemCreated" OnItemDataBound="GridViewControl_ItemDataBound">
                <MasterTableView DataKeyNames="RunID">
                    <Columns>
                        <telerik:GridBoundColumn DataField="LoadTestName" HeaderText="Test" />
                        <telerik:GridBoundColumn DataField="RunID" HeaderText="Run" />
                        <telerik:GridBoundColumn DataField="RunDate" HeaderText="Date" />
                        <telerik:GridBoundColumn DataField="Duration" HeaderText="Duration" />
                        <telerik:GridBoundColumn DataField="Vusers" HeaderText="Vusers" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelSelectRuns" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="lblMultiNote" runat="server" />
            <asp:Label ID="lblSelectedRuns" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Label ID="lblNote" runat="server" />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Close" OnClientClick="GetRadWindow().Close();return false;" />
    <asp:HiddenField ID="HidSelectedTestSetID" runat="server" />
    <asp:HiddenField ID="HidSelectedLoadTestID" runat="server" />
    <asp:HiddenField ID="HidSelectedRunIDs" runat="server" />
    <asp:HiddenField ID="hidIsChangeWasMade" runat="server" />
    <asp:Button ID="btnRefreshAfterTimeRange" runat="server" Style="display:none" OnClick="btnRefreshAfterTimeRange_Click" />
</asp:Content>
