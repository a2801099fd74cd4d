<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.LoadScenario" %>
<div id="loadScenario" style="height:<%= _dataSetPreviewheight %>px" data-service="<%= ResolveUrl("~/Services/PALService.asmx") %>"></div>
