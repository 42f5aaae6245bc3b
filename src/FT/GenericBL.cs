using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using FT.LogAndTrace;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace FT.GenericBL
{
    /// <summary>
    /// The settings of Web.config that the libraries and pages read.
    /// </summary>
    public static class GenericConfigManager
    {
        /// <summary>
        /// Convert.ToBoolean gives false for a missing key. It throws for any text other than true
        /// or false, which fails the whole class on first use.
        /// </summary>
        public static readonly bool EXCEPTION_STACKTRACE_STATUS = Convert.ToBoolean(ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]);
        public static readonly bool SINGLEINTERFACE_ACTIVE_STATUS = Convert.ToBoolean(ConfigurationManager.AppSettings["SINGLEINTERFACE_ACTIVE_STATUS"]);
        /// <summary>
        /// A missing connection string name throws here, so no member of the class can be read.
        /// </summary>
        public static readonly string WEBADMIN_CONN_STRING = ConfigurationManager.ConnectionStrings["WEBADMIN"].ConnectionString;
        public static readonly string OCPROFILE_CONN_STRING = ConfigurationManager.ConnectionStrings["OCPROFILE"].ConnectionString;
    }

    /// <summary>
    /// The site's folder settings.
    /// </summary>
    public static class ConfigManager
    {
        /// <summary>
        /// The URL path of the Files folder; the site's root is the path before "Files".
        /// </summary>
        public static readonly string FILES_FOLDER_PATH = ConfigurationManager.AppSettings["FILES_FOLDER_PATH"];
    }

    /// <summary>
    /// The answer of a library call: whether it succeeded, its rows and its messages.
    /// </summary>
    public class GenericResponse
    {
        public bool ResponseStatus { get; set; }
        public DataSet ResponseDataset { get; set; }
        public List<string> Messages { get; } = new List<string>();
    }

    /// <summary>
    /// The texts shown for names, from the WEBADMIN database.
    /// </summary>
    public static class ResourceManager
    {
        #region Methods

        /// <summary>
        /// The text for a name; the name itself where there is none.
        /// </summary>
        public static string GetCultureSpecificNames(string strName)
        {
            return GetValue("stp_GetCultureSpecificName", strName);
        }

        /// <summary>
        /// The value a WEBADMIN function returns for a key; the key where it returns none or fails.
        /// </summary>
        internal static string GetValue(string strProcedureName, string strKey)
        {
            try
            {
                object objValue = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteScalar(strProcedureName, strKey);
                // ExecuteScalar gives null when the function returns no row and DBNull when it
                // returns NULL. Both fall back to the key.
                return objValue == null || objValue == DBNull.Value ? strKey : objValue.ToString();
            }
            catch (Exception ex)
            {
                // A failed lookup is logged and shows the key, so the page still renders while the
                // database is down. Nothing is cached, so each call queries again.
                ErrorLog.WriteLog("ResourceManager", strProcedureName, GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return strKey;
            }
        }

        #endregion
    }

    /// <summary>
    /// The messages for message codes, from the WEBADMIN database.
    /// </summary>
    public static class MsgManager
    {
        /// <summary>
        /// The message for a code; the code itself where there is none.
        /// </summary>
        public static string GetMsgCodeValue(string strMsgCode)
        {
            return ResourceManager.GetValue("stp_GetMsgCodeValue", strMsgCode);
        }
    }

    /// <summary>
    /// Writes errors and notes into the trace log.
    /// </summary>
    public static class ErrorLog
    {
        #region Methods

        /// <summary>
        /// Logs an exception, with its stack trace when the status says so.
        /// </summary>
        public static void WriteLog(string strPageName, string strMethodName, bool bStackTraceStatus, Exception ex)
        {
            // ex.ToString() adds the type, the stack trace and any inner exceptions; Message alone
            // has none of them.
            WriteLog(strPageName, strMethodName, bStackTraceStatus ? ex.ToString() : ex.Message);
        }

        /// <summary>
        /// Logs a message.
        /// </summary>
        public static void WriteLog(string strPageName, string strMethodName, string strMessage)
        {
            Logger.WriteLine("LOG " + strPageName + " " + strMethodName + " " + strMessage);
        }

        #endregion
    }

    /// <summary>
    /// Format checks of the details a user enters.
    /// </summary>
    public static class GenericMethods
    {
        #region Methods

        /// <summary>
        /// An email address: name@domain.tld.
        /// </summary>
        public static bool IsValidEmail(string strEmail)
        {
            // The domain needs at least one dot: "a@b" fails and "a.b+c@x-y.co.in" passes. A null
            // argument makes Regex.IsMatch throw.
            return Regex.IsMatch(strEmail, @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
        }

        /// <summary>
        /// A mobile number: ten digits.
        /// </summary>
        public static bool IsValidMobile(string strMobile)
        {
            return Regex.IsMatch(strMobile, "^[0-9]{10}$");
        }

        /// <summary>
        /// A PAN: five letters, four digits, one letter.
        /// </summary>
        public static bool IsValidPANFormat(string strPAN)
        {
            // Letters match in either case, so "abcde1234f" passes as well as "ABCDE1234F".
            return Regex.IsMatch(strPAN, "^[A-Za-z]{5}[0-9]{4}[A-Za-z]$");
        }

        #endregion
    }

    /// <summary>
    /// Helpers of the pages.
    /// </summary>
    public static class CommonMethods
    {
        /// <summary>
        /// The client's address: the first one a proxy forwarded, else the connection's.
        /// </summary>
        public static string GetClientIpAddress(Page objPage)
        {
            string strForwarded = objPage.Request.Headers["X-Forwarded-For"];
            return string.IsNullOrEmpty(strForwarded) ? objPage.Request.UserHostAddress : strForwarded.Split(',')[0].Trim();
        }
    }

    /// <summary>
    /// Encrypts a query string for another program of the platform.
    /// </summary>
    public static class CryptoQueryStringHandler
    {
        /// <summary>
        /// Joins the pairs as name=value&amp;..., encrypts them with AES and answers "request=" and the Base64, URL-encoded,
        /// of a random salt, a random IV, the cipher text and the HMAC-SHA256 of those three. The AES key and then the
        /// HMAC key are the first 64 bytes that PBKDF2 (SHA-256, 100000 iterations) derives from strKey and the salt.
        /// </summary>
        public static string EncryptQueryStrings(NameValueCollection nvcQueryStrings, string strKey)
        {
            StringBuilder sbQueryString = new StringBuilder();
            foreach (string strName in nvcQueryStrings)
            {
                // Names and values go in as they are, so neither may hold '&' or '='. A name with
                // several values gives them joined by commas.
                sbQueryString.Append(sbQueryString.Length == 0 ? string.Empty : "&").Append(strName).Append('=').Append(nvcQueryStrings[strName]);
            }

            using (Aes objAes = Aes.Create())
            using (Rfc2898DeriveBytes objPBKDF2 = new Rfc2898DeriveBytes(strKey, 16, 100000, HashAlgorithmName.SHA256))
            using (HMACSHA256 objHMAC = new HMACSHA256())
            {
                // The order fixes the keys. The first 32 derived bytes are the AES-256 key and the
                // next 32 are the HMAC key, and the receiver splits its 64 bytes the same way.
                objAes.Key = objPBKDF2.GetBytes(32);
                objHMAC.Key = objPBKDF2.GetBytes(32);
                byte[] bytPlain = Encoding.UTF8.GetBytes(sbQueryString.ToString());
                byte[] bytCipher = objAes.CreateEncryptor().TransformFinalBlock(bytPlain, 0, bytPlain.Length);
                // The result is 16 bytes of salt, 16 of IV, the cipher text padded up to a
                // multiple of 16, and 32 of HMAC. A 100-byte query gives 16+16+112+32 = 176 bytes,
                // or 236 Base64 characters.
                byte[] bytResult = new byte[objPBKDF2.Salt.Length + objAes.IV.Length + bytCipher.Length + objHMAC.HashSize / 8];
                objPBKDF2.Salt.CopyTo(bytResult, 0);
                objAes.IV.CopyTo(bytResult, objPBKDF2.Salt.Length);
                bytCipher.CopyTo(bytResult, objPBKDF2.Salt.Length + objAes.IV.Length);
                // The HMAC covers the salt, IV and cipher text: the whole result except its own
                // last 32 bytes.
                objHMAC.ComputeHash(bytResult, 0, bytResult.Length - objHMAC.HashSize / 8).CopyTo(bytResult, bytResult.Length - objHMAC.HashSize / 8);
                // Base64 holds '+', '/' and '=', which would not survive in a query string
                // unencoded.
                return "request=" + HttpUtility.UrlEncode(Convert.ToBase64String(bytResult));
            }
        }
    }
}
