<%@ Control Language="C#" %>
<%-- The header of a page opened on its own; HidePopUpHeader (JS/Function.js) shows it with the title. --%>
<div class="popupHdr"><span id="spnPopupTitle"></span></div>
