/*
 * Code-behind for a form that sends a client ID and two parameter fields to
 * LBSResultHandBL.fn_uploaddatainodin and shows the outcome, and that can reset the form. The
 * submit handler calls UploadClientData, which reads the three inputs and the "rid" query-string
 * value. It then sets a culture-specific success or failure text on csvForgotPwd.ErrorMessage. The
 * clear handler empties the inputs and lblErrMsg. Each method except Page_Load logs entry and
 * exceptions through Logger, using ModuleName, PageName, GlobalUserName and GlobalSessionId from
 * the base page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FTWebControl;
using FT;
using FT.LogAndTrace;
using System.Text;
using FT.GenericBL;
using FT.LBSBL;

public partial class OfflineFundTrans : BasePage
{

    #region "Events"


    /// <summary>
    /// Handles the page load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    #endregion

    #region "Functions"

    #region "Operation Functions"

    /// <summary>
    /// Function To Call BL function to upload the entered client data.
    /// </summary>
    /// <returns>
    /// If the upload succeeded then return true else false.
    /// </returns>
    private bool UploadClientData()
    {
        // Starts empty so the catch block still has a value to log if the reflection lookup
        // throws.
        string strMethodName = string.Empty;

        try
        {
            strMethodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            FT.LogAndTrace.Logger.LogMethodEntry(ModuleName, PageName, strMethodName, GlobalUserName, GlobalSessionId);
 
            LBSResultHandBL objLBSResultHandBL = new LBSResultHandBL();

            // Only a return value of exactly 1 counts as success, and any other value takes the
            // failure branch. A missing "rid" key gives Convert.ToInt32 a null string, which
            // converts to 0. A non-numeric "rid" throws FormatException, which the catch logs and
            // turns into false.
            if (objLBSResultHandBL.fn_uploaddatainodin(txtClientID.Value, Convert.ToInt32(Request.QueryString["rid"]), txtparam1.Value, txtparam2.Value) == 1)
            {
                csvForgotPwd.ErrorMessage = FT.GenericBL.ResourceManager.GetCultureSpecificNames("LBSUploadDataSuccessfully");
                return true;
            }
            else
            {
                csvForgotPwd.ErrorMessage = FT.GenericBL.ResourceManager.GetCultureSpecificNames("LBSUploadDataFailure");
                FT.LogAndTrace.Logger.LogMethodExit(ModuleName, PageName, strMethodName, GlobalUserName, GlobalSessionId);
                return false;
            }
           
        }
        catch (Exception ex)
        {
            // Any exception from the conversion, the BL call or the resource lookup ends here. No
            // message is set, so csvForgotPwd keeps whatever ErrorMessage it already had.
            FT.LogAndTrace.Logger.LogException(ModuleName, PageName, strMethodName, ex, GlobalUserName, GlobalSessionId);

            return false;
        }
    }

    #endregion

    #region "Populate Functions"

    /// <summary>
    /// Function To Show Message.
    /// </summary>
    /// <param name="strMessage">
    /// Passed Message Will be Displayed.
    /// </param>
    public void MessageScript(string strMessage)
    {
        string strMethodName = string.Empty;
        try
        {
            strMethodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            FT.LogAndTrace.Logger.LogMethodEntry(ModuleName, PageName, strMethodName, GlobalUserName, GlobalSessionId);
            StringBuilder script = new StringBuilder();           

            // The key "A" names this startup block, and a second registration with the same key in
            // one request leaves the first block in place.
            Page.RegisterStartupScript("A", script.ToString());
            FT.LogAndTrace.Logger.LogMethodExit(ModuleName, PageName, strMethodName, GlobalUserName, GlobalSessionId);
        }
        catch (Exception ex)
        {
            FT.LogAndTrace.Logger.LogException(ModuleName, PageName, strMethodName, ex, GlobalUserName, GlobalSessionId);
        }
    }

    #endregion

    #region "Events Functions"

    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        string strMethodName = string.Empty;
        try
        {
            strMethodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            FT.LogAndTrace.Logger.LogMethodEntry(ModuleName, PageName, strMethodName, GlobalUserName, GlobalSessionId);

            // The bool result is discarded here, and the user sees the outcome only through the
            // message UploadClientData set.
            UploadClientData();

            FT.LogAndTrace.Logger.LogMethodExit(ModuleName, PageName, strMethodName, GlobalUserName, GlobalSessionId);
        }
        catch (Exception ex)
        {
            FT.LogAndTrace.Logger.LogException(ModuleName, PageName, strMethodName, ex, GlobalUserName, GlobalSessionId);
        }
    }

    protected void btnClear_Click(object sender, EventArgs e)
    {
        string strMethodName = string.Empty;
        try
        {
            strMethodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            FT.LogAndTrace.Logger.LogMethodEntry(ModuleName, PageName, strMethodName, GlobalUserName, GlobalSessionId);

            // Empties the three inputs that UploadClientData reads, plus lblErrMsg. csvForgotPwd's
            // ErrorMessage is left as it was.
            txtClientID.Value = string.Empty;
            txtparam1.Value = string.Empty;
            txtparam2.Value = string.Empty;
            lblErrMsg.Text = string.Empty;

            FT.LogAndTrace.Logger.LogMethodExit(ModuleName, PageName, strMethodName, GlobalUserName, GlobalSessionId);
        }
        catch (Exception ex)
        {
            FT.LogAndTrace.Logger.LogException(ModuleName, PageName, strMethodName, ex, GlobalUserName, GlobalSessionId);
        }
    }
    #endregion

    #endregion
    
}
