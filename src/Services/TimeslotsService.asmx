<%@ WebService Language="C#" Class="Services.TimeslotsService" %>
