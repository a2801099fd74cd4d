<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Scripts.ViewScript" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
    <asp:UpdatePanel ID="UpdatePaneToolBar" runat="server">
        <ContentTemplate>
            <asp:Panel ID="PanelViewScript" runat="server">
                <asp:Table ID="tblScriptDetails" runat="server" />
                <telerik:RadSplitter ID="MainSplitter" runat="server">
                    <telerik:RadPane ID="UpperPane" runat="server">
                        <telerik:RadSplitter ID="RadSplitter1" runat="server">
                            <telerik:RadPane ID="MiddlePane1" runat="server">
                                <asp:Label ID="lblActions" runat="server" />
                                <asp:Table ID="tblScriptActions" runat="server" />
                                <asp:Label ID="lblFiles" runat="server" />
                                <asp:Table ID="tblScriptFiles" runat="server" />
                            </telerik:RadPane>
                            <telerik:RadSplitBar ID="RadSplitBar2" runat="server" />
                            <telerik:RadPane ID="RadPane1" runat="server">
                                <asp:Label ID="lblSelectedAction" runat="server" />
                                <asp:Literal ID="actionsInfo" runat="server" />
                                <pre id="codeView"></pre>
                            </telerik:RadPane>
                        </telerik:RadSplitter>
                    </telerik:RadPane>
                    <telerik:RadPane ID="BottomPane" runat="server">
                        <telerik:RadTabStrip ID="RadTabStrip" runat="server" MultiPageID="ScriptDetails">
                            <Tabs>
                                <telerik:RadTab Text="Description" Selected="true" />
                                <telerik:RadTab Text="Related tests" />
                                <telerik:RadTab Text="Attachments" />
                            </Tabs>
                        </telerik:RadTabStrip>
                        <telerik:RadMultiPage ID="ScriptDetails" runat="server" SelectedIndex="0">
                            <telerik:RadPageView ID="Description" runat="server">
                                <telerik:RadSplitter ID="DescriptionSplitter" runat="server">
                                    <asp:Button ID="btnSaveDescription" runat="server" Text="Save" OnClick="btnSaveDescription_OnClick" />
                                    <telerik:RadEditor ID="ediDescription" runat="server" />
                                </telerik:RadSplitter>
                            </telerik:RadPageView>
                            <telerik:RadPageView ID="RelatedTests" runat="server">
                                <telerik:RadGrid ID="RelatedTestsGrid" runat="server" AutoGenerateColumns="false" OnItemDataBound="RelatedTestsGrid_ItemDataBound">
                                    <MasterTableView>
                                        <Columns>
                                            <telerik:GridTemplateColumn UniqueName="Id" HeaderText="ID">
                                                <ItemTemplate><asp:HyperLink runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate>
                                            </telerik:GridTemplateColumn>
                                            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                                            <telerik:GridBoundColumn UniqueName="Description" DataField="Description" HeaderText="Description" />
                                        </Columns>
                                    </MasterTableView>
                                </telerik:RadGrid>
                            </telerik:RadPageView>
                            <telerik:RadPageView ID="AttachmentsPage" runat="server" />
                        </telerik:RadMultiPage>
                    </telerik:RadPane>
                </telerik:RadSplitter>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelToolBar" runat="server">
        <ContentTemplate>
            <asp:Button ID="EditScriptParameters" runat="server" Text="Edit parameters" />
            <site:AuthorizationButton ID="btnDownload" runat="server" Text="Download" Entity="test" Permissions="DownloadScriptsToVugen" />
            <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Panel ID="PanelViewScriptError" runat="server" Visible="false">
        <asp:Image ID="imgFailure" runat="server" ImageUrl="~/Images/blank.gif" />
        <asp:Label ID="lblOperationCompleted2" runat="server" Text="The script cannot be shown." />
        <asp:Label ID="lblFailureStatus" runat="server" />
        <asp:Label ID="lblFailureMessage" runat="server" />
        <asp:Label ID="lblFailureMessage2" runat="server" />
        <asp:Label ID="lblFailureMessage3" runat="server" />
    </asp:Panel>
    <asp:Panel ID="PanelViewScriptNoiseGeneration" runat="server" Visible="false">
        <asp:Image ID="Image1" runat="server" ImageUrl="~/Images/blank.gif" />
        <asp:Label ID="Label1" runat="server" Text="Noise generation in progress" />
        <asp:Label ID="Label2" runat="server" Text="A noise generation script has no content to show." />
    </asp:Panel>
    <asp:HiddenField ID="hidSelectedAction" runat="server" />
    <asp:HiddenField ID="hidZippedScript" runat="server" />
    <asp:HiddenField ID="hidCode" runat="server" />
    <asp:Button ID="btnRefresh" runat="server" Text="Refresh" style="display:none" />
</asp:Content>
