<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.License.AddLicenseFromFile" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <table id="tblFromFile" runat="server">
        <tr>
            <td><asp:Label ID="lblLicenseFile" runat="server" Text="License file" /></td>
            <td><telerik:RadUpload ID="RadUpload1" runat="server" AllowedFileExtensions=".txt,.dat" /></td>
            <td><asp:Button ID="btnView" runat="server" Text="View" OnClick="btnView_Click" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblLicensesFilePathTitle" runat="server" Text="File:" /></td>
            <td><asp:Label ID="lblLicensesFilePath" runat="server" /></td>
        </tr>
    </table>
    <asp:Label ID="lblSelectLicenses" runat="server" Text="Select the licenses to install" />
    <asp:UpdatePanel ID="UpdatePanelLicensesList" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="licensesToolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton CommandName="RemoveExpiredAndExistedLicenses" Text="Hide expired and installed licenses" />
                    <telerik:RadToolBarButton CommandName="ShowAllLicenses" Text="Show all licenses" />
                </Items>
            </telerik:RadToolBar>
            <telerik:RadGrid ID="LicensesList" runat="server" AutoGenerateColumns="false">
                <MasterTableView>
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="ID" HeaderText="#">
                            <ItemTemplate><asp:Label ID="lblID" runat="server" Text="<%# GetID() %>" /></ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="Select">
                            <HeaderTemplate><asp:CheckBox ID="headerChkbox" runat="server" /></HeaderTemplate>
                            <ItemTemplate>
                                <asp:CheckBox ID="rowChkbox" runat="server" />
                                <asp:Image ID="expiredImage" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Expired" />
                                <asp:Image ID="alreadyExistsImage" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Already installed" />
                            </ItemTemplate>
                        </telerik:GridTemplateColumn>
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                        <telerik:GridBoundColumn UniqueName="Type" DataField="Type" HeaderText="Type" />
                        <telerik:GridBoundColumn UniqueName="StartDate" DataField="StartDate" HeaderText="Start" DataFormatString="{0:d}" />
                        <telerik:GridBoundColumn UniqueName="ExpirationDate" DataField="ExpirationDate" HeaderText="Expiration" DataFormatString="{0:d}" />
                        <telerik:GridBoundColumn UniqueName="Capacity" DataField="Capacity" HeaderText="Capacity" />
                        <telerik:GridBoundColumn UniqueName="Vusers" DataField="Vusers" HeaderText="Vusers" />
                        <telerik:GridBoundColumn UniqueName="ConcurrentRuns" DataField="ConcurrentRuns" HeaderText="Concurrent runs" />
                        <telerik:GridBoundColumn UniqueName="FacotryLicense" DataField="FacotryLicense" HeaderText="Key" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelNote" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblMessagesTitle" runat="server" Text="Messages" />
            <asp:ValidationSummary ID="validationSummary" runat="server" />
            <asp:Label ID="lblNote" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnInstall" runat="server" Text="Install" OnClick="btnInstall_Click" />
    <asp:Button ID="Button1" runat="server" Text="Close" OnClientClick="window.close();return false;" />
</asp:Content>
