<%@ Page Language="C#" AutoEventWireup="true" Inherits="Logs" %>
