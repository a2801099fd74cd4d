<%@ WebService Language="C#" Class="Services.TestPlanService" %>
