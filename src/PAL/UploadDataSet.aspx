<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.UploadDataSet" %>
<%@ Register TagPrefix="gen" Namespace="IXVEVO.PC.Web.UI.UserSite.General" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
    <telerik:RadProgressManager ID="Radprogressmanager1" runat="server" />
    <asp:Panel ID="disabledPanel" runat="server">
        <asp:Label ID="lblUploading" runat="server" Text="Uploading..." />
        <telerik:RadProgressArea ID="ProgressArea1" runat="server" />
    </asp:Panel>
    <asp:TextBox ID="textName" runat="server" MaxLength="255" />
    <asp:RequiredFieldValidator ID="nameValid" runat="server" ControlToValidate="textName" ErrorMessage="A name is required." Display="Dynamic" />
    <asp:TextBox ID="textDescription" runat="server" TextMode="MultiLine" />
    <asp:Label ID="lblSelectScripts" runat="server" Text="Packages:" />
    <telerik:RadUpload ID="RadUpload1" runat="server" AllowedFileExtensions=".zip" />
    <asp:Label ID="lblUploadTo" runat="server" Text="Upload to folder:" />
    <asp:UpdatePanel ID="UpdatePanel2" runat="server">
        <ContentTemplate>
            <asp:PlaceHolder ID="placeHolderTestPlan" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Label ID="selectAppLabel" runat="server" Text="Application:" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <site:CheckBoxHPX ID="cbTakeNameFromPackage" runat="server" />
            <telerik:RadComboBox ID="RadComboBoxApplication" runat="server" EnableLoadOnDemand="true" OnItemsRequested="RadComboBoxApplication_ItemsRequested" />
            <asp:RequiredFieldValidator ID="applicationValidator" runat="server" ControlToValidate="RadComboBoxApplication" ErrorMessage="Choose an application." Display="Dynamic" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Label ID="lblMessagesTitle" runat="server" Text="Messages" />
    <asp:ValidationSummary ID="validationSummary" runat="server" />
    <asp:Label ID="lblNote" runat="server" />
    <div id="divActionsPane" runat="server">
        <gen:HelpButton ID="btnHelp" runat="server" Text="Help" />
        <asp:Button ID="SubmitButton" runat="server" Text="Upload" OnClick="SubmitButton_Click" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" CausesValidation="false" />
    </div>
</asp:Content>
