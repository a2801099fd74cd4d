<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Diagnostics" %>
<%@ Register TagPrefix="uc" TagName="WorkloadToolbarTop" Src="~/ManageLoadTest/Workload/WorkloadToolbarTop.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <uc:WorkloadToolbarTop ID="WorkloadToolBar1" runat="server" ShowOptions="false" />
    <telerik:RadWindowManager ID="GroupsSchedularWindowManager" runat="server" />
    <asp:UpdatePanel ID="mainUpdatePanel" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="lblTitle" runat="server" />
            <asp:CheckBox ID="chbEnableDiagnostics" runat="server" Text="Enable diagnostics" AutoPostBack="true" OnCheckedChanged="chbEnableDiagnostics_CheckedChanged" />
            <asp:Label ID="lblSubTitle1" runat="server" />
            <telerik:RadNumericTextBox ID="numDiagnosticsBreakdownPct" runat="server" AutoPostBack="true" MinValue="1" MaxValue="100" OnTextChanged="DiagnosticsBreakdown_OnTextChanged" />
            <asp:Label ID="lblSubTitle2" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="gridUpdatePanel" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadGrid ID="DiagnosticsRadGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="DiagnosticsRadGrid_NeedDataSource" OnItemDataBound="RadGrid_ItemDataBound">
                <MasterTableView DataKeyNames="RecordID,RecordType">
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="RecordStatus"><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" AutoPostBack="true" OnCheckedChanged="CheckChanged" /></ItemTemplate></telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn UniqueName="RecordID" DataField="RecordID" Display="false" />
                        <telerik:GridBoundColumn UniqueName="RecordName" DataField="RecordName" HeaderText="Module" />
                        <telerik:GridBoundColumn UniqueName="RecordType" DataField="RecordType" HeaderText="Type" />
                        <telerik:GridBoundColumn UniqueName="RecordMode" DataField="RecordMode" HeaderText="Mode" />
                        <telerik:GridBoundColumn UniqueName="RecordVuserSampling" DataField="RecordVuserSampling" HeaderText="Vuser sampling" />
                        <telerik:GridTemplateColumn UniqueName="RecordConfigure" HeaderText="Configure"><ItemTemplate><asp:ImageButton ID="btnConfigure" runat="server" OnClientClick="return false;" /></ItemTemplate></telerik:GridTemplateColumn>
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:Image ID="imgWarning" runat="server" />
            <asp:Label ID="lblWarning" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:HiddenField ID="isMediatorSet" runat="server" />
    <asp:HiddenField ID="isDiagnosticsServerDefined" runat="server" Value="0" />
    <asp:HiddenField ID="isProbesDefined" runat="server" />
</asp:Content>
