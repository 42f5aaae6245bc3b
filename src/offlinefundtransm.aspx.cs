/*
 * Handles a form where a client enters an ID plus up to two identity fields set by configuration.
 * On valid input it files an offline fund transfer request, records a new session ID and redirects
 * to a payment gateway page with an encrypted query string. Page_Load builds the optional fields,
 * their required validators and a disclaimer from fund transfer settings on every request. Each
 * visible field's validation code travels in a hidden input, so btnSubmit_Click can check the
 * posted values and sort them into email, mobile and PAN. WASetSessionID sets strStatusCode, which
 * XMLGenerator then reads, so the two must run in that order.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;
using FT.GenericBL;
using FT.UserBL;
using FT.TradingBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Security.Cryptography;
using System.Text;
using System.Data.Common;
using FTWebControl;
using System.Security.Authentication;
public partial class OfflineFundTrans : FT.BasePage, System.Web.SessionState.IRequiresSessionState
{
    #region DECLARATIONS

    protected HtmlHead Head1;
    protected UserControl PopupHeader1;
    protected FTWebLiteral userid;
    protected HtmlInputText txtClientID;
    protected FTWebLiteral lblparam1;
    protected HtmlInputText txtparam1;
    protected HtmlGenericControl divparam1;
    protected FTWebLiteral lblparam2;
    protected HtmlInputText txtparam2;
    protected HtmlGenericControl divparam2;
    protected FTWebButton btnSubmit;
    protected FTWebButton btnClear;
    protected HtmlInputHidden hidparam1;
    protected HtmlInputHidden hidparam2;
    protected Label lblErrMsg;
    protected ValidationSummary ForgotPwdValidationSummary;
    protected FTWebRequiredFieldValidator rfvClientID;
    protected FTWebRegularExpressionValidator revClientID;
    protected CustomValidator csvForgotPwd;
    protected HtmlGenericControl divValidations;
    protected HtmlGenericControl DataDiv;
    protected Label lblSuccessMsg;
    protected HtmlGenericControl SuccessDiv;
    protected Label disclaimer;
    protected HtmlGenericControl divDisclaimer;
    protected HtmlForm frmForgotPwd;

    /// <summary>
    /// Both device flags are set at the start of each Page_Load and later choose the page that
    /// btnClear_Click transfers to.
    /// </summary>
    protected bool IsMobileRequest;
    protected bool IsTabletRequest;
    /// <summary>
    /// Created on first use by GetGroupId and then reused for the rest of the request;
    /// WASetSessionID declares its own local of the same name instead.
    /// </summary>
    private Database dbWebAdmin;

    string strClientIP = string.Empty;
    string strClientMACAdress = string.Empty;
    /// <summary>
    /// Targets for Server.Transfer in btnClear_Click: the desktop page, the mobile page and the
    /// tablet page.
    /// </summary>
    string OFFLINE_FUND_TRANS_URL = "OfflineFundTrans.aspx";
    string OFFLINE_FUND_TRANS_LBS_URL = "LBS/OfflineFundTransM.aspx";
    string OFFLINE_FUND_TRANS_TABLET_URL = "Tablet/OfflineFundTransTablet.aspx";

    protected string strCSS = string.Empty;
    protected string strJpegImagePath = "JpegImage.aspx";
    /// <summary>
    /// Shared between WASetSessionID, which writes "10000" or "10001", and XMLGenerator, which
    /// reads it; it stays empty until WASetSessionID runs.
    /// </summary>
    string strStatusCode = string.Empty;

    #endregion

    #region Page_Load EVENT PROCEDURE

    /// <summary>
    /// The device flags are computed first because the click handlers run after Page_Load and
    /// depend on them. DisplayDynamicParams runs on postbacks as well, because the validators it
    /// adds are created in code and must be rebuilt on each request for postback validation to
    /// include them. Any failure shows the FP6 message and is logged.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            IsMobileRequest = FT.Utility.IsMobileDevice();
            IsTabletRequest = FT.Utility.IsTabletDevice();
            if (!Page.IsPostBack)
            {
                // Runs only on the first GET, so the hidden validation codes are reset before
                // DisplayDynamicParams fills them again.
                ShowHideFieldsByConfig();
            }
            DisplayDynamicParams();
        }
        catch (Exception exp)
        {
            lblErrMsg.Text = MsgManager.GetMsgCodeValue("FP6");
            ErrorLog.WriteLog("OfflineFundTrans.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
        }
    }

    #endregion

    #region private METHODS

    /// <summary>
    /// Focuses the client ID box, restores the default image path and empties both hidden
    /// validation-code inputs.
    /// </summary>
    private void ShowHideFieldsByConfig()
    {
        txtClientID.Focus();
        strJpegImagePath = "JpegImage.aspx";

        hidparam1.Value = "";
        hidparam2.Value = "";
       }

    /// <summary>
    /// Reads a settings table in which row 0 describes the first field, row 1 the second field and
    /// row 2 carries the disclaimer text. If the settings call fails or returns fewer than three
    /// rows, every optional field stays as it was. A failure is only logged, so the page still
    /// renders without the dynamic parts.
    /// </summary>
    private void DisplayDynamicParams()
    {
        try
        {
            GenericResponse objResponse=FundTransferSettings.GetFundTransferParamList();
            if (objResponse.ResponseStatus)
            {
                DataSet dsParamList = objResponse.ResponseDataset;
                // At least three rows are needed because rows 0 to 2 are indexed directly below.
                if (dsParamList.Tables.Count > 0 && dsParamList.Tables[0].Rows.Count > 0 && dsParamList.Tables[0].Rows.Count >= 3)
                {
                    // An empty nParameterId leaves this field hidden, and btnSubmit_Click then
                    // skips its validation and its value.
                    if (Convert.ToString(dsParamList.Tables[0].Rows[0]["nParameterId"]) != "")
                    {
                        divparam1.Visible = true;
                        lblparam1.Text = Convert.ToString(dsParamList.Tables[0].Rows[0]["sDisplayName"]);
                        // The validation code, for example "E,M", is stored in a hidden input so
                        // it comes back with the form and ValidateFields can read it on submit.
                        hidparam1.Value = Convert.ToString(dsParamList.Tables[0].Rows[0]["sValidationType"]);
                        AddRequiredValidations(lblparam1.Text, txtparam1.ID);
                    }
                    if (Convert.ToString(dsParamList.Tables[0].Rows[1]["nParameterId"]) != "")
                    {
                        divparam2.Visible = true;
                        lblparam2.Text = Convert.ToString(dsParamList.Tables[0].Rows[1]["sDisplayName"]);
                        hidparam2.Value = Convert.ToString(dsParamList.Tables[0].Rows[1]["sValidationType"]);
                        AddRequiredValidations(lblparam2.Text, txtparam2.ID);
                    }
                    if (Convert.ToString(dsParamList.Tables[0].Rows[2]["sParamValue"]) != "")
                    {
                        divDisclaimer.Visible = true;
                        disclaimer.Text = Convert.ToString(dsParamList.Tables[0].Rows[2]["sParamValue"]);
                    }
                }
            }
        }
        catch (Exception exp)
        {
            ErrorLog.WriteLog("OfflineFundTrans.aspx", "DisplayDynamicParams", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
        }
    }

    /// <summary>
    /// Adds a RequiredFieldValidator that targets the control by ID. For txtparam1 this gives the
    /// ID "rfvtxtparam1". Display None keeps it from rendering inline, so its "Please enter ..."
    /// message appears only through a validation summary. Calling this twice for the same control
    /// in one request would add a second validator with the same ID.
    /// </summary>
    private void AddRequiredValidations(string strdisplayName,string strparam)
    {
        ControlCollection controls = divValidations.Controls;
        RequiredFieldValidator rfv = new RequiredFieldValidator();
        rfv.ID = "rfv" + strparam;
        rfv.ControlToValidate = strparam;
        rfv.Display = ValidatorDisplay.None;
        rfv.ErrorMessage = "Please enter " + strdisplayName;
        rfv.SetFocusOnError = true;
        controls.Add(rfv);
    }

    /// <summary>
    /// Checks the value against the code stored for the field. A code with several letters accepts
    /// the value if any of the listed checks passes. For "E,M", a valid mobile number passes even
    /// though it is not an email. An empty or unlisted code matches no case and leaves the result
    /// true. Codes must match exactly, so "M,E" is treated as unknown.
    /// </summary>
    private bool ValidateFields(string strType,string strparam)
    {
        bool sFormat = true;
        switch (strType)
        {
            case "E":
                sFormat = GenericMethods.IsValidEmail(strparam);
                break;
            case "M":
                sFormat = GenericMethods.IsValidMobile(strparam);
                break;
            case "P":
                sFormat = GenericMethods.IsValidPANFormat(strparam);
                break;
            case "E,M":
                if (GenericMethods.IsValidEmail(strparam) || GenericMethods.IsValidMobile(strparam))
                {
                    sFormat = true;
                }
                else
                {
                    sFormat = false;
                }
                break;
            case "E,P":
                if (GenericMethods.IsValidEmail(strparam) || GenericMethods.IsValidPANFormat(strparam))
                {
                    sFormat = true;
                }
                else
                {
                    sFormat = false;
                }
                break;
            case "M,P":
                if (GenericMethods.IsValidMobile(strparam) || GenericMethods.IsValidPANFormat(strparam))
                {
                    sFormat = true;
                }
                else
                {
                    sFormat = false;
                }
                break;
            case "E,M,P":
                if (GenericMethods.IsValidEmail(strparam) || GenericMethods.IsValidMobile(strparam) || GenericMethods.IsValidPANFormat(strparam))
                {
                    sFormat = true;
                }
                else
                {
                    sFormat = false;
                }
                break;
        }
        return sFormat;
    }

    #endregion

    #region Button_Click EVENT PROCEDURES

    /// <summary>
    /// Validates the visible fields and sorts their values into email, mobile and PAN. It then
    /// resolves the group, checks the user status and files the request. On success it writes a new
    /// session ID to two databases and redirects to SendData.aspx with an encrypted query string.
    /// Any message collected along the way is shown and the inputs are cleared.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        string strMsg = string.Empty;

        try
        {
            string strUserId = txtClientID.Value.ToUpper();
            string strGroupId = string.Empty;
            string strEmail = "";
            string strMobile = "";
            string strPAN = "";
            bool bValidate = true;

            // Only visible fields are checked, and the second field is checked only if the first
            // passed.
            if (divparam1.Visible)
            {
                bValidate = ValidateFields(hidparam1.Value, txtparam1.Value);
            }

            if (bValidate && divparam2.Visible)
            {
                bValidate = ValidateFields(hidparam2.Value, txtparam2.Value);
            }

            if (bValidate)
            {
                // Each category takes the first field whose code allows that category and whose
                // value passes that check; otherwise it falls back to the second field. Example:
                // field 1 is "E,M" with a mobile number and field 2 is "P" with a PAN, so strEmail
                // stays empty, strMobile comes from field 1 and strPAN from field 2.
                if (divparam1.Visible && GenericMethods.IsValidEmail(txtparam1.Value)
                    && (hidparam1.Value == "E" || hidparam1.Value == "E,M" || hidparam1.Value == "E,P" || hidparam1.Value == "E,M,P"))
                {
                    // Emails are lowercased and PANs uppercased before sending, while mobile
                    // numbers are passed as entered.
                    strEmail = txtparam1.Value.ToLower();
                }
                else if (divparam2.Visible && GenericMethods.IsValidEmail(txtparam2.Value))
                {
                    if (hidparam2.Value == "E" || hidparam2.Value == "E,M" || hidparam2.Value == "E,P" || hidparam2.Value == "E,M,P")
                    {
                        strEmail = txtparam2.Value.ToLower();
                    }
                }

                if (divparam1.Visible && GenericMethods.IsValidMobile(txtparam1.Value)
                    && (hidparam1.Value == "M" || hidparam1.Value == "E,M" || hidparam1.Value == "M,P" || hidparam1.Value == "E,M,P"))
                {
                    strMobile = txtparam1.Value;
                }
                else if (divparam2.Visible && GenericMethods.IsValidMobile(txtparam2.Value))
                {
                    if (hidparam2.Value == "M" || hidparam2.Value == "E,M" || hidparam2.Value == "M,P" || hidparam2.Value == "E,M,P")
                    {
                        strMobile = txtparam2.Value;
                    }
                }

                if (divparam1.Visible && GenericMethods.IsValidPANFormat(txtparam1.Value)
                    && (hidparam1.Value == "P" || hidparam1.Value == "E,P" || hidparam1.Value == "M,P" || hidparam1.Value == "E,M,P"))
                {
                    strPAN = txtparam1.Value.ToUpper();
                }
                else if (divparam2.Visible && GenericMethods.IsValidPANFormat(txtparam2.Value))
                {
                    if (hidparam2.Value == "P" || hidparam2.Value == "E,P" || hidparam2.Value == "M,P" || hidparam2.Value == "E,M,P")
                    {
                        strPAN = txtparam2.Value.ToUpper();
                    }
                }

                // UserInfo is built with an empty group only to reach its connection strings. The
                // group is looked up in the OC profile database first and in the web admin
                // database if that lookup returns nothing.
                UserInfo objUserInfo = new UserInfo(strUserId, strGroupId, GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS, null);
                strGroupId = FT.TradingBL.User.GetGroupId(strUserId, objUserInfo.OCProfileDBConString, null);

                if (string.IsNullOrEmpty(strGroupId))
                    strGroupId = GetGroupId(strUserId, objUserInfo.WEBADMINConString);

                // GetGroupId returns string.Empty rather than null when it fails, so the fallback
                // branch always supplies a string to Trim.
                strGroupId = strGroupId.Trim();
                strClientIP = CommonMethods.GetClientIpAddress(Page);

                // strMsg is still empty at this point, so the outcome depends on the client ID
                // validators. If any of them failed, no message is set here and the hidden codes
                // are cleared below.
                if (strMsg == string.Empty && rfvClientID.IsValid && revClientID.IsValid && csvForgotPwd.IsValid)
                {
                    FT.UserBL.User user = new FT.UserBL.User(strUserId, strGroupId);

                    // Only a user with Status 1 may proceed; any other status shows the WA361
                    // message.
                    if (user.Status == 1)
                    {
                        GenericResponse objResponse = FundTransferSettings.OfflineFundTransRequest(strUserId, strGroupId, strEmail, strMobile, strPAN);
                        if (objResponse.ResponseStatus)
                        {
                            // The new session ID is the ASP.NET session ID followed by the time as
                            // HHmmss. For example, session "abc" at 14:05:09 gives "abc140509".
                            string strRetSessionId = Session.SessionID.Trim() + DateTime.Now.ToString("HHmmss");
                            string strTargetURL = string.Empty;
                            string strActualpath = string.Empty;
                            // Keeps the configured path up to just before "Files". For example,
                            // "X/Files/Y" becomes "X/". If "Files" is missing, IndexOf returns -1,
                            // Substring throws, and the outer catch shows the generic error.
                            strActualpath = ConfigManager.FILES_FOLDER_PATH.Substring(0, ConfigManager.FILES_FOLDER_PATH.IndexOf("Files"));
                            string strXMLFormat = string.Empty;


                            // SetSessionID only logs its failures, but WASetSessionID must run
                            // before XMLGenerator because it sets the status code the XML reports.
                            FT.TradingBL.User authUser = new FT.TradingBL.User(strUserId, strGroupId, false, true);
                            SetSessionID(authUser, strRetSessionId);
                            WASetSessionID(authUser, strRetSessionId);

                            strXMLFormat = XMLGenerator(authUser, strRetSessionId);
                            // If XMLGenerator failed and returned an empty string, Parse throws
                            // and the outer catch handles it.
                            XElement objXMLElement = XElement.Parse(strXMLFormat);
                            // With any other code there is no redirect and no message, so the flow
                            // falls through to clearing the hidden codes.
                            if (objXMLElement.Element("Code").Value == "10000")
                            {
                                strTargetURL = strActualpath + "PaymentGateway/SendData.aspx";

                                NameValueCollection NVC_qryString = new NameValueCollection();

                                // Each value is URL-encoded with Encoding.Default before the whole
                                // collection is encrypted. DealerCode carries the same value as
                                // UserCode because XMLGenerator writes UserCode into both
                                // elements.
                                NVC_qryString.Add("UserID", HttpUtility.UrlEncode(objXMLElement.Element("UserId").Value, System.Text.Encoding.Default));
                                NVC_qryString.Add("UserCode", HttpUtility.UrlEncode(objXMLElement.Element("UserCode").Value, System.Text.Encoding.Default));
                                NVC_qryString.Add("GroupId", HttpUtility.UrlEncode(objXMLElement.Element("GroupId").Value, System.Text.Encoding.Default));
                                NVC_qryString.Add("Product", "DIRECT");
                                NVC_qryString.Add("SessionId", HttpUtility.UrlEncode(objXMLElement.Element("SessionId").Value, System.Text.Encoding.Default));
                                NVC_qryString.Add("DealerCode", HttpUtility.UrlEncode(objXMLElement.Element("DealerCode").Value, System.Text.Encoding.Default));
                                NVC_qryString.Add("GroupCode", HttpUtility.UrlEncode(objXMLElement.Element("GroupCode").Value, System.Text.Encoding.Default));
                                NVC_qryString.Add("ManagerId", HttpUtility.UrlEncode(objXMLElement.Element("ManagerId").Value, System.Text.Encoding.Default));
                                NVC_qryString.Add("SSO", "Y");

                                String strEncrptQryString = CryptoQueryStringHandler.EncryptQueryStrings(NVC_qryString, "QUERY_STRING_KEY_PLACEHOLDER");
                                // Passing false to Redirect lets the method finish, so the code
                                // below still runs and clears the hidden codes.
                                Response.Redirect(strTargetURL + "?" + strEncrptQryString, false);
                            }
                            
                        }
                        else
                        {
                            // Only the first message of the failed response is shown.
                            strMsg = objResponse.Messages[0];
                        }
                    }
                    else
                    {
                        strMsg = MsgManager.GetMsgCodeValue("WA361");
                    }
                }
            }
            else
            {
                strMsg = "Invalid details provided";
            }

            // When there is a message, all three text inputs are emptied but the hidden codes
            // stay, so the next submit still validates against them.
            if (strMsg != string.Empty)
            {
                lblErrMsg.Text = strMsg;
                txtClientID.Value = string.Empty;
                txtparam1.Value = string.Empty;
                txtparam2.Value = string.Empty;
                
            }
            else
            {
                hidparam1.Value = "";
                hidparam2.Value = "";
            }
        }
        catch (Exception exp)
        {
            lblErrMsg.Text = "Error occured while validating data";
            ErrorLog.WriteLog("OfflineFundTrans.aspx", "btnSubmit_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
        }
    }

    /// <summary>
    /// Runs stp_GetGroupId for the user on a cached web admin Database and returns the first column
    /// of the first row as a string. Any error is logged and produces string.Empty.
    /// </summary>
    private string GetGroupId(string strUserId, string strWAConn)
    {
        string strGroupId = string.Empty;

        try
        {
            if (dbWebAdmin == null)
                dbWebAdmin = DatabaseFactory.CreateDatabase(strWAConn, true);

            strGroupId = Convert.ToString(dbWebAdmin.ExecuteScalar("stp_GetGroupId", strUserId));
        }
        catch (Exception exp)
        {
            ErrorLog.WriteLog("OfflineFundTrans.aspx", "GetGroupId", exp.Message);
        }

        return strGroupId;
    }

    /// <summary>
    /// Transfers to a fresh copy of the form for the device type. The tablet check wins over the
    /// mobile check.
    /// </summary>
    protected void btnClear_Click(object sender, EventArgs e)
    {
        if (IsTabletRequest)
        {
            Server.Transfer("~/" + OFFLINE_FUND_TRANS_TABLET_URL);
        }
        else
        {
            if (!IsMobileRequest)
                Server.Transfer("~/" + OFFLINE_FUND_TRANS_URL);
            else
                Server.Transfer("~/" + OFFLINE_FUND_TRANS_LBS_URL);
        }
    }

    /// <summary>
    /// Given 'E', it encrypts the UTF-8 text with AES in CBC mode and PKCS7 padding and returns
    /// Base64. Given 'D', it reverses that. Any other identifier returns string.Empty. Every
    /// exception, such as bad Base64 or bad padding, also returns string.Empty.
    /// </summary>
    private string AESEncodeDecode(string strOriginal, char cIdentifier)
    {
        string sResult = string.Empty;
        RijndaelManaged myRijndael = new RijndaelManaged();
        try
        {
            // RijndaelManaged Object Properties
            myRijndael.Mode = System.Security.Cryptography.CipherMode.CBC;
            myRijndael.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            myRijndael.KeySize = 128;
            myRijndael.BlockSize = 128;
          
            // Secret key for Encryption/Decryption Algorithm
            byte[] pwdBytes = Encoding.UTF8.GetBytes("AES_KEY_PLACEHOLDER");
            // The key must be exactly 16 bytes for the 128-bit key size. A longer secret is cut to
            // its first 16 bytes, and a shorter one leaves the remaining bytes zero.
            byte[] keyBytes = new byte[16];
            int len = pwdBytes.Length;

            if (len > keyBytes.Length)
            {
                len = keyBytes.Length;
            }

            Array.Copy(pwdBytes, keyBytes, len);
            myRijndael.Key = keyBytes;
            // The IV is set to the key bytes, so decrypting needs nothing but this same secret.
            myRijndael.IV = keyBytes;

            if (cIdentifier == 'E')
            {
                ICryptoTransform encryptor = myRijndael.CreateEncryptor();
                byte[] txtBytes = Encoding.UTF8.GetBytes(strOriginal);
                sResult = Convert.ToBase64String(encryptor.TransformFinalBlock(txtBytes, 0, txtBytes.Length));
            }
            else if (cIdentifier == 'D')
            {
                byte[] txtBytes = Convert.FromBase64String(strOriginal);
                byte[] decryptBytes = myRijndael.CreateDecryptor().TransformFinalBlock(txtBytes, 0, txtBytes.Length);
                sResult = Encoding.UTF8.GetString(decryptBytes);
            }
        }
        catch
        {
            sResult = string.Empty;
        }
        finally // Always perform cleanup in a finally block
        {
            if (myRijndael != null)
            {
                // Clear releases the algorithm's resources and key material whether or not the
                // transform succeeded.
                myRijndael.Clear();
                myRijndael = null;
            }
        }
        return sResult;
    }

    /// <summary>
    /// Inserts the user ID and new session ID, with an empty third argument, into the OC profile
    /// database. Failures are only logged and do not change strStatusCode.
    /// </summary>
    private void SetSessionID(FT.TradingBL.User objUser, string strRetSessionId)
    {
        try
        {
            Database dbOCPROFILE = DatabaseFactory.CreateDatabase(objUser.UserInfo.OCProfileDBConString, true);
            dbOCPROFILE.ExecuteNonQuery("stp_ODINXPlazaInsert", objUser.UserId, strRetSessionId,"");
            
        }
        catch (Exception exp)
        {
            ErrorLog.WriteLog("OfflineFundTrans.aspx", "SetSessionID", exp.ToString().Trim());
        }
    }

    /// <summary>
    /// Records the session in the web admin database named by configuration rather than the user's
    /// connection. Success sets strStatusCode to "10000" and any exception sets "10001", which
    /// decides whether the page redirects.
    /// </summary>
    private void WASetSessionID(FT.TradingBL.User objUser, string strRetSessionId)
    {
        try
        {
            Database dbWebAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            dbWebAdmin.ExecuteNonQuery("stp_WAInsertDietSession", objUser.UserId, strRetSessionId,objUser.GroupId);
           
            strStatusCode = "10000";
        }
        catch (Exception exp)
        {
            strStatusCode = "10001";
            ErrorLog.WriteLog("OfflineFundTrans.aspx", "WASetSessionID", exp.ToString());
        }
    }

    /// <summary>
    /// Builds the XML by string concatenation, with values inserted unescaped. For "10000" with a
    /// user, it adds the user elements that btnSubmit_Click reads. For any other code, it adds the
    /// same elements empty. An exception returns an empty string, which makes XElement.Parse in the
    /// caller throw.
    /// </summary>
    private string XMLGenerator(FT.TradingBL.User authUser, string strSessionId)
    {
        try
        {
            string strXML = @"<?xml version=""1.0""?>";
            strXML += "<Response>";
            strXML += "<Code>" + strStatusCode + "</Code>";
            strXML += "<Message>" + GetStatusMessage(strStatusCode) + "</Message>";
            strXML += "<SessionId>" + strSessionId + "</SessionId>";

            if (strStatusCode == "10000")
            {
                if (authUser != null)
                {
                    strXML += "<UserId>" + authUser.UserId + "</UserId>";
                    strXML += "<GroupId>" + authUser.GroupId + "</GroupId>";
                    strXML += "<UserCode>" + authUser.UserCode + "</UserCode>";
                    strXML += "<DealerCode>" + authUser.UserCode + "</DealerCode>";
                    strXML += "<GroupCode>" + authUser.GroupCode + "</GroupCode>";
                    strXML += "<ManagerId>" + authUser.UserInfo.OMIP + "</ManagerId>";
                }
            }
            else
            {
                strXML += "<UserId></UserId>";
                strXML += "<GroupId></GroupId>";
                strXML += "<UserCode></UserCode>";
                strXML += "<DealerCode></DealerCode>";
                strXML += "<GroupCode></GroupCode>";
                strXML += "<ManagerId></ManagerId>";
            }

            strXML += "</Response>";
            ErrorLog.WriteLog("OfflineFundTrans.aspx", "XMLGenerator", "XMLGenerator - " + strStatusCode);
            return strXML;
        }
        catch (Exception exp)
        {
            ErrorLog.WriteLog("OfflineFundTrans.aspx", "XMLGenerator", exp.ToString());
            return "";
        }
    }

    /// <summary>
    /// Maps a status code to its text using a dictionary rebuilt on each call. An unknown or empty
    /// key throws KeyNotFoundException, which is logged and turned into an empty message.
    /// </summary>
    private string GetStatusMessage(string strKey)
    {
        try
        {
            Dictionary<string, string> dictStatus = new Dictionary<string, string>();
            dictStatus.Add("10000", "Valid Session");
            dictStatus.Add("10001", "Error occurred");
            dictStatus.Add("10002", "Invalid Parameters");
            dictStatus.Add("10003", "Invalid Session");
            dictStatus.Add("10004", "Invalid License details");

            return dictStatus[strKey];
        }
        catch (Exception exp)
        {
            ErrorLog.WriteLog("OfflineFundTrans.aspx", "GetStatusMessage", exp.ToString());
            return "";
        }
    }
    #endregion
}
