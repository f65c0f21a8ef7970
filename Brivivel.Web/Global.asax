<%@ Application Codebehind="src/MvcApplication.cs" Inherits="Brivivel.Web.MvcApplication" Language="C#" %>
