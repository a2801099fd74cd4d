<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ProjectReports" %>
<iframe id="frmProjectReports" src="<%= ReportsUrl %>" style="width: 100%; height: <%= ReportHeight %>px; border: 0"></iframe>
