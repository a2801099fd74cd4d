<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.ExportPDF" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Label ID="lblDetails" runat="server" Text="Report details" CssClass="SectionHeader" />
    <table>
        <tr>
            <td><asp:Label ID="lblReportTitle" runat="server" Text="Title:" /></td>
            <td><asp:TextBox ID="txtReportTitle" runat="server" MaxLength="100" />
                <ajaxToolkit:FilteredTextBoxExtender ID="filterReportTitle" runat="server" TargetControlID="txtReportTitle" />
                <asp:RequiredFieldValidator ID="VRFName" runat="server" ControlToValidate="txtReportTitle" Display="Dynamic" ErrorMessage="A title is required." />
                <asp:RegularExpressionValidator ID="VRFName2" runat="server" ControlToValidate="txtReportTitle" Display="Dynamic" ValidationExpression="[^\\/:*?&quot;&lt;&gt;|]*" ErrorMessage="A title cannot hold \ / : * ? &quot; &lt; &gt; |." /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblAutor" runat="server" Text="Author:" /></td>
            <td><asp:TextBox ID="txtAutor" runat="server" MaxLength="100" />
                <ajaxToolkit:FilteredTextBoxExtender ID="filterAutor" runat="server" TargetControlID="txtAutor" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblRole" runat="server" Text="Role:" /></td>
            <td><asp:TextBox ID="txtRole" runat="server" MaxLength="100" />
                <ajaxToolkit:FilteredTextBoxExtender ID="filterRole" runat="server" TargetControlID="txtRole" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblOrganization" runat="server" Text="Organisation:" /></td>
            <td><asp:TextBox ID="txtOrganization" runat="server" MaxLength="100" />
                <ajaxToolkit:FilteredTextBoxExtender ID="filterOrganization" runat="server" TargetControlID="txtOrganization" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblSummary" runat="server" Text="Summary:" /></td>
            <td><asp:TextBox ID="txtSummary" runat="server" TextMode="MultiLine" Rows="4" />
                <ajaxToolkit:FilteredTextBoxExtender ID="filterSummary" runat="server" TargetControlID="txtSummary" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblLogo" runat="server" Text="Logo:" /></td>
            <td><asp:Image ID="imgLogo" runat="server" Width="67" Height="67" />
                <asp:CheckBox ID="cbIncludeLogo" runat="server" Checked="true" /><br />
                <asp:FileUpload ID="imgLogoUpload" runat="server" />
                <asp:Button ID="btnPreview" runat="server" Text="Preview" OnClick="btnPreview_Click" CausesValidation="false" /></td>
        </tr>
    </table>
    <asp:Label ID="lblContent" runat="server" Text="Content" CssClass="SectionHeader" />
    <asp:UpdatePanel ID="UpdatePanelList" runat="server">
        <ContentTemplate>
            <asp:Table ID="list" runat="server" Width="100%" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <div class="DialogButtons">
        <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
        <asp:Button ID="btnOk" runat="server" Text="Export" OnClick="btnOK_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="GetRadWindow().Close(); return false;" />
    </div>
</asp:Content>
