<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Scripts.UploadScripts" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="IsLimitedProjectPanel" runat="server" Visible="false">
        <asp:Label ID="lblLimitedProjectText" runat="server" Text="Scripts cannot be uploaded to a limited project." />
    </asp:Panel>
    <div id="divDialogHeader" runat="server"><asp:Label ID="dialogTitle" runat="server" Text="Upload scripts" /></div>
    <asp:Label ID="lblUploadTo" runat="server" Text="Upload to folder:" />
    <asp:UpdatePanel ID="UpdatePanel2" runat="server">
        <ContentTemplate>
            <asp:PlaceHolder ID="placeHolderTestPlan" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <div id="UploadContainer" runat="server">
        <telerik:RadAsyncUpload ID="AsyncScriptUploadControl" runat="server" HttpHandlerUrl="~/Scripts/AsyncScriptUploadHandler.ashx" AllowedFileExtensions=".zip" />
    </div>
    <asp:Label ID="lbluploadSettings" runat="server" Text="Upload settings" />
    <asp:Label ID="lblExistingOptions" runat="server" Text="If the script exists:" />
    <input type="radio" id="radioButtonsRename" runat="server" name="scriptExists" value="Rename" checked="true" /> Rename
    <input type="radio" id="radioButtonsOverwrite" runat="server" name="scriptExists" value="Overwrite" /> Overwrite
    <asp:Label ID="lblUploadMethod" runat="server" Text="Upload:" />
    <input type="radio" id="radioButtonUploadAll" runat="server" name="uploadMode" value="ALL" checked="true" /> All files
    <input type="radio" id="radioButtonRunTime" runat="server" name="uploadMode" value="RunTime" /> Run-time files only
    <asp:Label ID="lblVersioning" runat="server" Text="Versioning:" />
    <site:CheckBoxHPX ID="checkBoxbVersion" runat="server" />
    <asp:Label ID="lblZipNote" runat="server" Text="Each zip must hold one script." />
    <div id="uploadResults"></div>
    <div id="divActionsPane" runat="server">
        <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
        <asp:Button ID="ctl00_PageContent_SubmitButton" runat="server" Text="Upload" OnClientClick="uploadScripts();return false;" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
    </div>
</asp:Content>
