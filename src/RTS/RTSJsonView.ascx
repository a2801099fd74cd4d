<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.RTS.RTSJsonView" %>
<iframe id="rtsFrame" src="<%= FrameSrc %>" width="600" height="400"></iframe>
