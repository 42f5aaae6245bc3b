using System;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace FT.LBSBL
{
    /// <summary>
    /// Hands the data of the LBS pages to ODIN.
    /// </summary>
    public class LBSResultHandBL
    {
        /// <summary>
        /// Stores the client's data under the request id: 1 when the row is stored, 0 when it is not.
        /// </summary>
        public int fn_uploaddatainodin(string strClientId, int nRid, string strParam1, string strParam2)
        {
            try
            {
                // No row gives 0 through Convert.ToInt32(null). A failure is logged and also gives
                // 0, so 0 does not tell a refusal from an error.
                return Convert.ToInt32(DatabaseFactory.CreateDatabase(GenericConfigManager.OCPROFILE_CONN_STRING, true).ExecuteScalar("stp_LBSUploadData", strClientId, nRid, strParam1, strParam2));
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("LBSResultHandBL", "fn_uploaddatainodin", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return 0;
            }
        }
    }
}
