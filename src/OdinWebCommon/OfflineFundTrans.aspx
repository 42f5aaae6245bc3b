<%@ Page Language="C#" AutoEventWireup="true" Inherits="OfflineFundTrans" Debug="true" ContentType="text/html" %>
<!-- #include file="OfflineFundTrans.inc" -->
