// The characters a field lets through as they are typed (see ValidatKeyPress in Function.js).
var C_V_ALPHANUM = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
