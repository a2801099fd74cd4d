<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.Online.RunOutputMessagesCntrl" %>
<div id="outputMessages"></div>
