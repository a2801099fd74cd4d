<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.General.WebServices" %>
