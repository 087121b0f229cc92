<%@ WebService Language="C#" CodeBehind="~/App_Code/ZentatorWs.cs" Class="ZentatorWs" %>
