<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.ConfigureHostDemands" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <telerik:RadAjaxLoadingPanel ID="LoadingPanel1" runat="server" />
    <asp:Label ID="lblExplanation" runat="server" />
    <asp:Button ID="btnFictiveAnimationTarget" runat="server" style="display:none" />
    <ajaxToolkit:AnimationExtender ID="MyExtender" runat="server" TargetControlID="btnFictiveAnimationTarget" />
    <div>
        <asp:TextBox ID="txtAddHosts" runat="server" Text="1" />
        <asp:Button ID="AddHosts" runat="server" Text="Add" OnClick="OnAddHostsClick" />
        <asp:Button ID="AddHostsCancel" runat="server" Text="Cancel" OnClientClick="return false;" />
    </div>
    <telerik:RadSplitter ID="RadSplitter2" runat="server">
        <telerik:RadPane ID="lgPane" runat="server">
            <asp:Label ID="lblLoadGenerators" runat="server" Text="Load generators" />
            <telerik:RadToolBar ID="lgToolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton ID="toolAdd" runat="server" Text="Add" CommandName="Add" PostBack="false" />
                </Items>
            </telerik:RadToolBar>
            <telerik:RadListBox ID="treeLoadGenerators" runat="server" SelectionMode="Multiple" AutoPostBack="true" DataTextField="Name" DataValueField="ID" OnSelectedIndexChanged="OnItemSelected" />
        </telerik:RadPane>
        <telerik:RadSplitBar ID="RadSplitbar1" runat="server" />
        <telerik:RadPane ID="hostPropertiesPane" runat="server">
            <asp:Label ID="lblDemands" runat="server" Text="Demands" />
            <asp:Table ID="tblDemands" runat="server">
                <asp:TableRow>
                    <asp:TableCell><asp:Label ID="lblLocation" runat="server" /></asp:TableCell>
                    <asp:TableCell><telerik:RadComboBox ID="cmbLocation" runat="server" AutoPostBack="true" DataTextField="Name" DataValueField="ID" OnSelectedIndexChanged="OnLocationSelected" /></asp:TableCell>
                </asp:TableRow>
                <asp:TableRow>
                    <asp:TableCell><asp:Label ID="lblHostProperties" runat="server" /></asp:TableCell>
                    <asp:TableCell><telerik:RadTreeView ID="treeHostProperties" runat="server" CheckBoxes="true" OnNodeCheck="OnHostPropertySelected" OnDataBound="OnHostPropertyDataBound" /></asp:TableCell>
                </asp:TableRow>
                <asp:TableRow ID="rowVirtualLocation" runat="server">
                    <asp:TableCell><asp:Label ID="lblVirtualLocation" runat="server" Text="Virtual location" /></asp:TableCell>
                    <asp:TableCell>
                        <telerik:RadComboBox ID="cmbVirtualLocation" runat="server" AutoPostBack="true" DataTextField="Name" DataValueField="Name" OnSelectedIndexChanged="OnVirtualLocationSelected" />
                        <asp:ImageButton ID="btnRemoveVirtualLocation" runat="server" OnClick="OnVirtualLocationRemoved" />
                    </asp:TableCell>
                </asp:TableRow>
            </asp:Table>
        </telerik:RadPane>
    </telerik:RadSplitter>
    <asp:Button ID="btnTerminalServices" runat="server" Text="Terminal services" OnClientClick="return false;" />
    <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
    <asp:HiddenField ID="HidChangeWasMade" runat="server" Value="0" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="OnOKClick" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="OnCancelClick" />
</asp:Content>
