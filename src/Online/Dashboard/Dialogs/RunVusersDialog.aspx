<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.Dialogs.RunVusersDialog" Title="Run Vusers" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:HiddenField ID="hidCurrByPercent" runat="server" />
    <asp:HiddenField ID="hidCurrByGroup" runat="server" />
    <asp:Label ID="GosLabel" runat="server" Visible="false" />
    <div id="notGosDiv" runat="server" style="display: none">
        <asp:UpdatePanel ID="UpdatePanelScriptActions" runat="server">
            <ContentTemplate>
                <telerik:RadToolBar ID="runVusersToolBar" runat="server" OnButtonClick="RunVusersToolbar_ButtonClick">
                    <Items>
                        <telerik:RadToolBarButton runat="server" Text="Distribute by:" PostBack="false" />
                        <telerik:RadToolBarButton ID="btnByGroup" runat="server" CommandName="ByGroup" Text="Group" />
                        <telerik:RadToolBarButton ID="btnByLGs" runat="server" CommandName="ByLG" Text="Load generator" />
                        <telerik:RadToolBarButton runat="server" IsSeparator="true" />
                        <telerik:RadToolBarButton runat="server" Text="Amount:" PostBack="false" />
                        <telerik:RadToolBarButton runat="server" CommandName="ByNumber" Text="Number" PostBack="false" />
                        <telerik:RadToolBarButton runat="server" CommandName="ByPercent" Text="Percent" PostBack="false" />
                    </Items>
                </telerik:RadToolBar>
                <telerik:RadGrid ID="gridVusersDistribution" runat="server" AutoGenerateColumns="false" OnItemDataBound="gridVusersDistribution_ItemDataBound" OnItemCreated="gridVusersDistribution_ItemCreated">
                    <MasterTableView DataKeyNames="GroupHashKey">
                        <Columns>
                            <telerik:GridBoundColumn UniqueName="GroupName" DataField="GroupName" HeaderText="Group" />
                            <telerik:GridBoundColumn UniqueName="LGName" DataField="LGName" HeaderText="Load generator" />
                            <telerik:GridTemplateColumn UniqueName="VusersAmount" HeaderText="Vusers">
                                <ItemTemplate><asp:TextBox ID="VusersAmountDisplayTextBox" runat="server" OnTextChanged="VusersAmountTextBoxTextChanged" /></ItemTemplate>
                            </telerik:GridTemplateColumn>
                            <telerik:GridTemplateColumn UniqueName="VusersPercent" HeaderText="%">
                                <ItemTemplate><asp:TextBox ID="VusersPercentDisplayTextBox" runat="server" OnTextChanged="VusersPercentTextBoxTextChanged" /></ItemTemplate>
                            </telerik:GridTemplateColumn>
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
                <telerik:RadComboBox ID="_actionsCombo" runat="server" />
                <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApply_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </div>
    <img id="notificationImg" runat="server" alt="" style="display: none" />
    <asp:Label ID="userNotification" runat="server" />
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
</asp:Content>
