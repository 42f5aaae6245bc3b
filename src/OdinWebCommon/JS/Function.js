// Client functions of the offline fund transfer pages.

// Lets a typed key through when its character is in strAllowed, or is a space and bAllowSpace; control keys always pass.
function ValidatKeyPress(e, strAllowed, bAllowSpace) {
    var nCode = e.which || e.keyCode;
    var strChar = String.fromCharCode(nCode);
    return nCode < 32 || strAllowed.indexOf(strChar) >= 0 || (bAllowSpace && strChar == " ");
}

// Shows the popup header with the title when the page is opened on its own; inside a frame of the platform it stays hidden.
function HidePopUpHeader(strTitle) {
    document.getElementById("divPopupHdr").style.display = window.top == window.self ? "" : "none";
    document.getElementById("spnPopupTitle").innerHTML = strTitle;
}

// The custom validator's check, as the server's: a shown parameter field that is filled must fit one of the
// types in its hidden field (E email, M mobile, P PAN).
function checkForgotPwd(source, args) {
    var objRules = { E: /^[\w.+-]+@[\w-]+(\.[\w-]+)+$/, M: /^[0-9]{10}$/, P: /^[A-Za-z]{5}[0-9]{4}[A-Za-z]$/ };
    args.IsValid = true;
    for (var i = 1; i <= 2; i++) {
        var objField = document.getElementById("txtparam" + i);
        var strTypes = document.getElementById("hidparam" + i).value;
        if (objField && strTypes && objField.value && !strTypes.split(",").some(function (strType) { return objRules[strType].test(objField.value); })) {
            args.IsValid = false;
        }
    }
    source.errormessage = "Invalid details provided";
}
