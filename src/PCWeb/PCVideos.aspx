<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.PCVideos" %>
<!DOCTYPE html>
<html><head runat="server"><title>Videos</title></head><body><form id="form1" runat="server"><telerik:RadMediaPlayer ID="radMediaPlayer" runat="server" /></form></body></html>
