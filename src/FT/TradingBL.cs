using System;
using System.Data;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace FT.TradingBL
{
    /// <summary>
    /// The offline fund transfer settings and requests, in the WEBADMIN database.
    /// </summary>
    public static class FundTransferSettings
    {
        #region Methods

        /// <summary>
        /// The parameter rows of the page (nParameterId, sDisplayName, sValidationType), then the disclaimer row (sParamValue).
        /// </summary>
        public static GenericResponse GetFundTransferParamList()
        {
            GenericResponse objResponse = new GenericResponse();
            try
            {
                // Status is true even when the function returns no rows.
                objResponse.ResponseDataset = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_GetFundTransferParamList");
                objResponse.ResponseStatus = true;
            }
            catch (Exception ex)
            {
                // The raw exception message goes to the caller, and status stays false.
                objResponse.Messages.Add(ex.Message);
                ErrorLog.WriteLog("FundTransferSettings", "GetFundTransferParamList", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return objResponse;
        }

        /// <summary>
        /// Records the request; its status is true when each detail entered (the empty ones are not)
        /// matches the user's registered one, else false with a message.
        /// </summary>
        public static GenericResponse OfflineFundTransRequest(string strUserId, string strGroupId, string strEmail, string strMobile, string strPAN)
        {
            GenericResponse objResponse = new GenericResponse();
            try
            {
                object objMatched = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteScalar("stp_OfflineFundTransRequest", strUserId, strGroupId, strEmail, strMobile, strPAN);
                // No row gives null, which Convert.ToBoolean reads as false, so it counts as a
                // mismatch. DBNull throws and takes the error path.
                objResponse.ResponseStatus = Convert.ToBoolean(objMatched);
                if (!objResponse.ResponseStatus)
                {
                    objResponse.Messages.Add("The details provided do not match the registered details");
                }
            }
            catch (Exception ex)
            {
                // Status stays false here too, so only the message tells a failure from a
                // mismatch.
                objResponse.Messages.Add("Error occurred while recording the request");
                ErrorLog.WriteLog("FundTransferSettings", "OfflineFundTransRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return objResponse;
        }

        #endregion
    }

    /// <summary>
    /// Where a user's data lies, and the user's profile row in OCPROFILE.
    /// </summary>
    public class UserInfo
    {
        public string OCProfileDBConString { get; private set; }
        public string WEBADMINConString { get; private set; }
        public string OMIP { get; private set; }
        internal DataRow drProfile;

        /// <summary>
        /// Loads the profile of the user in the group through dbOCProfile, or a database of its own when that is null.
        /// </summary>
        public UserInfo(string strUserId, string strGroupId, bool bSingleInterfaceStatus, Database dbOCProfile)
        {
            OCProfileDBConString = GenericConfigManager.OCPROFILE_CONN_STRING;
            WEBADMINConString = GenericConfigManager.WEBADMIN_CONN_STRING;
            // Tables[0] needs the function to return a result set; an empty one is handled below.
            DataTable dtProfile = (dbOCProfile ?? DatabaseFactory.CreateDatabase(OCProfileDBConString, true)).ExecuteDataSet("stp_GetUserProfile", strUserId, strGroupId).Tables[0];
            // An unknown user gets a detached empty row whose columns hold DBNull.
            // Convert.ToString turns these into empty strings instead of throwing.
            drProfile = dtProfile.Rows.Count > 0 ? dtProfile.Rows[0] : dtProfile.NewRow();
            OMIP = Convert.ToString(drProfile["sOMIP"]);
        }
    }

    /// <summary>
    /// A trading user, as OCPROFILE knows it.
    /// </summary>
    public class User
    {
        public string UserId { get; private set; }
        public string GroupId { get; private set; }
        public string UserCode { get; private set; }
        public string GroupCode { get; private set; }
        public UserInfo UserInfo { get; private set; }

        /// <summary>
        /// The user of the group, with the profile codes.
        /// </summary>
        public User(string strUserId, string strGroupId, bool bSingleInterfaceStatus, bool bFlag2)
        {
            UserId = strUserId;
            GroupId = strGroupId;
            // Null makes UserInfo open its own OCPROFILE database.
            UserInfo = new UserInfo(strUserId, strGroupId, bSingleInterfaceStatus, null);
            UserCode = Convert.ToString(UserInfo.drProfile["sUserCode"]);
            GroupCode = Convert.ToString(UserInfo.drProfile["sGroupCode"]);
        }

        /// <summary>
        /// The group of the user in OCPROFILE, read through dbOCProfile or a database of its own when that is null; empty when unknown.
        /// </summary>
        public static string GetGroupId(string strUserId, string strConnectionString, Database dbOCProfile)
        {
            // No row (null) and a NULL (DBNull) both give an empty string.
            return Convert.ToString((dbOCProfile ?? DatabaseFactory.CreateDatabase(strConnectionString, true)).ExecuteScalar("stp_GetProfileGroupId", strUserId));
        }
    }
}
