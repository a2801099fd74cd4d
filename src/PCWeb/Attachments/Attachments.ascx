<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Attachments.Attachments" %>
<telerik:RadToolBar ID="AttachmentsToolbar" runat="server">
    <Items>
        <telerik:RadToolBarButton CommandName="Upload" Text="Upload" PostBack="false" />
        <telerik:RadToolBarButton CommandName="AddUrl" Text="Add URL" PostBack="false" />
        <telerik:RadToolBarButton CommandName="Delete" Text="Delete" PostBack="false" />
    </Items>
</telerik:RadToolBar>
<asp:UpdatePanel ID="AttachmentsGridPanel" runat="server">
    <ContentTemplate>
        <telerik:RadGrid ID="AttachmentsGrid" runat="server" AutoGenerateColumns="false" OnItemDataBound="AttachmentsGrid_OnItemDataBound">
            <MasterTableView DataKeyNames="Id">
                <Columns>
                    <telerik:GridBoundColumn DataField="Id" HeaderText="ID" UniqueName="IdColumn" />
                    <telerik:GridTemplateColumn HeaderText="Name" UniqueName="NameColumn">
                        <ItemTemplate><asp:HyperLink ID="lnkName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="Size" HeaderText="Size" UniqueName="SizeColumn" />
                    <telerik:GridBoundColumn DataField="LastModified" HeaderText="Modified" UniqueName="LastModifiedColumn" />
                    <telerik:GridBoundColumn DataField="Description" HeaderText="Description" UniqueName="DescriptionColumn" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:Button ID="btnGridPopulator" runat="server" Text="Refresh" OnClick="btnGridPopulator_OnClick" />
        <asp:HiddenField ID="selectedEntity" runat="server" OnValueChanged="selectedEntity_OnValueChanged" />
    </ContentTemplate>
</asp:UpdatePanel>
<input type="file" id="fileInput" runat="server" multiple="multiple" />
<asp:TextBox ID="postbackControl" runat="server" style="display:none" />
