<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Dashboard" %>
<!DOCTYPE html>
<html><head id="Head1" runat="server"><title>Dashboard</title></head><body><form id="form1" runat="server"></form></body></html>
