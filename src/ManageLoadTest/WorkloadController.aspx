<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.WorkloadController" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadTabStrip ID="TabManager" runat="server" MultiPageID="RadMultiPage1" OnTabClick="TabManager_TabClick">
        <Tabs>
            <telerik:RadTab Text="Static" Value="1" Selected="true" />
            <telerik:RadTab Text="Elastic" Value="2" />
        </Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="RadPageViewStatic" runat="server">
            <asp:RadioButton ID="rdBtnVirtual" runat="server" GroupName="controller" />
            <asp:RadioButton ID="rdBtnActual" runat="server" GroupName="controller" />
            <asp:Panel ID="panelDisabledActualHosts" runat="server">
                <telerik:RadTextBox ID="RadTextBox1" runat="server" />
                <telerik:RadGrid ID="grdActualHosts" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnNeedDataSource="grdActualHosts_NeedDataSource" OnItemCreated="grdActualHosts_ItemCreated"
                    OnPreRender="grdActualHosts_PreRender" OnSortCommand="grdActualHosts_SortCommand">
                    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                    <MasterTableView DataKeyNames="ID">
                        <Columns>
                            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                            <telerik:GridBoundColumn UniqueName="Location" DataField="Location" HeaderText="Location" />
                            <telerik:GridTemplateColumn UniqueName="Purpose" HeaderText="Purpose"><ItemTemplate><%# GetHostPurpose(Eval("Purpose")) %></ItemTemplate></telerik:GridTemplateColumn>
                            <telerik:GridBoundColumn UniqueName="State" DataField="State" HeaderText="State" />
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
                <asp:Label ID="grpAssociationLabel" runat="server" />
            </asp:Panel>
        </telerik:RadPageView>
        <telerik:RadPageView ID="RadPageViewElastic" runat="server">
            <asp:Label ID="lblImage" runat="server" Text="Image" /><span id="redDot" runat="server">*</span>
            <asp:DropDownList ID="ImageSelectDD" runat="server" />
            <asp:Label ID="lblResources" runat="server" Text="Resources" />
            <asp:Label ID="lblMemory" runat="server" Text="Memory (GB)" />
            <asp:DropDownList ID="MemorySelectDD" runat="server" OnSelectedIndexChanged="MemoryDropDownChanged" />
            <asp:DropDownList ID="CPUSelectDD" runat="server" />
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</asp:Content>
