<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.ImportMapping" %>
<%@ Register TagPrefix="uc" TagName="PALReportsTree" Src="~/PCWeb/PALReportsTree.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label1" runat="server" Text="1. Choose the report to import from:" />
            <uc:PALReportsTree ID="tree" runat="server" TridLinksEnabled="false" IsSelectedIndexChangeFromService="true" />
            <asp:Label ID="lblReportsNames" runat="server" />
            <asp:HiddenField ID="HidSelectedReportID" runat="server" Value="-1" />
            <asp:HiddenField ID="HidTridClicked" runat="server" Value="0" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel2" runat="server">
        <ContentTemplate>
            <div id="divDataSetsMapping" runat="server">
                <asp:Label ID="Label2" runat="server" Text="2. Match each data set of this report with one of the chosen report:" />
                <telerik:RadGrid ID="reportItemsList" runat="server" AutoGenerateColumns="false">
                    <MasterTableView>
                        <Columns>
                            <telerik:GridBoundColumn DataField="Type" HeaderText="Type" UniqueName="Type" />
                            <telerik:GridBoundColumn DataField="CurrentReport" HeaderText="Current report" UniqueName="CurrentReport" />
                            <telerik:GridTemplateColumn UniqueName="ImportedReport" HeaderText="Chosen report">
                                <ItemTemplate> <telerik:RadComboBox ID="cboImported" runat="server" /></ItemTemplate>
                            </telerik:GridTemplateColumn>
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelMsgs" runat="server"><ContentTemplate><asp:Label ID="lblMessages" runat="server" /></ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelButtons" runat="server">
        <ContentTemplate>
            <asp:Button ID="btnOK" runat="server" Text="Import" OnClick="btnOK_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
