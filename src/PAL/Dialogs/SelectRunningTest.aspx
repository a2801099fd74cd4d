<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.SelectRunningTest" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton CommandName="Refresh" Text="Refresh" />
                </Items>
            </telerik:RadToolBar>
            <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false">
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="ID" DataField="ID" HeaderText="Run ID" />
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Run" />
                        <telerik:GridTemplateColumn UniqueName="Test" HeaderText="Test">
                            <ItemTemplate><%# HttpUtility.HtmlEncode(GetTestName(Container.DataItem)) %></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn UniqueName="StartTime" DataField="StartTime" HeaderText="Start" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Label ID="lblselectTimeInterval" runat="server" Text="Take a snapshot every (minutes):" />
    <telerik:RadComboBox ID="comboSelectInterval" runat="server" Width="60px">
        <Items>
            <telerik:RadComboBoxItem Text="1" Value="1" />
            <telerik:RadComboBoxItem Text="5" Value="5" />
            <telerik:RadComboBoxItem Text="10" Value="10" />
            <telerik:RadComboBoxItem Text="15" Value="15" />
            <telerik:RadComboBoxItem Text="30" Value="30" />
        </Items>
    </telerik:RadComboBox>
    <asp:UpdatePanel ID="UpdatePanelButtons" runat="server">
        <ContentTemplate>
            <div class="DialogButtons">
                <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close(); return false;" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
