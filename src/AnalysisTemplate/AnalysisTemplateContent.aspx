<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.AnalysisTemplate.AnalysisTemplateContent" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadWindowManager ID="AnalysisTemplateWindowManager" runat="server" />
    <asp:UpdatePanel ID="UpdatePaneTitle" runat="server">
        <ContentTemplate><asp:Label ID="LblAnalysisTemplateContentTitle" runat="server" /></ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelToolbar" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="RadToolbarAnalysisTemplate" runat="server" OnButtonClick="RadToolbar_ButtonClick">
                <Items>
                    <site:AuthorizationToolBarButton ID="tbrBtnUpload" runat="server" CommandName="upload" Text="Upload" PostBack="false" onclick="openUploadAttachment();return false;" />
                    <site:AuthorizationToolBarButton ID="tbrBtnDownload" runat="server" CommandName="download" Text="Download" PostBack="false" onclick="openDownloadAttachment(this);return false;" />
                    <telerik:RadToolBarButton ID="tbrBtnRefresh" runat="server" CommandName="refresh" Text="Refresh" />
                    <site:AuthorizationToolBarButton ID="tbrBtnCheckout" runat="server" CommandName="CheckOut" Text="Check out" Visible="false" />
                    <site:AuthorizationToolBarButton ID="tbrBtnCheckin" runat="server" CommandName="CheckIn" Text="Check in" Visible="false" />
                    <site:AuthorizationToolBarButton ID="tbrBtnUndoCheckout" runat="server" CommandName="UndoCheckOut" Text="Undo check out" Visible="false" />
                </Items>
            </telerik:RadToolBar>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelTemplateAttachment" runat="server">
        <ContentTemplate>
            <telerik:RadGrid ID="RadGridTemplateAttachment" runat="server" AutoGenerateColumns="false" OnItemCreated="RadGridTemplateAttachment_ItemCreated" OnNeedDataSource="RadGridTemplateAttachment_NeedDataSource">
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                        <telerik:GridBoundColumn UniqueName="FileSize" DataField="FileSize" HeaderText="Size" />
                        <telerik:GridBoundColumn UniqueName="UploadedBy" DataField="UploadedBy" HeaderText="Uploaded by" />
                        <telerik:GridBoundColumn UniqueName="UploadedDate" DataField="UploadedDate" HeaderText="Uploaded" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:HiddenField ID="HiddenFieldResourceId" runat="server" />
    <asp:HiddenField ID="HiddenFieldResourceName" runat="server" />
    <asp:HiddenField ID="HiddenFieldIsReadOnlyMode" runat="server" />
</asp:Content>
