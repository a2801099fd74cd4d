<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.ViewPerspective" %>
<!DOCTYPE html>
<html><head runat="server"><title>ViewPerspective</title></head><body><form id="form1" runat="server"></form></body></html>
