using System;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace FT.UserBL
{
    /// <summary>
    /// A user as WEBADMIN registers it.
    /// </summary>
    public class User
    {
        /// <summary>
        /// 1 when the user is active; 0 when inactive or unknown.
        /// </summary>
        public int Status { get; private set; }

        public User(string strUserId, string strGroupId)
        {
            // No row gives 0, so an unknown user reads as inactive. A NULL status throws.
            Status = Convert.ToInt32(DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteScalar("stp_GetUserStatus", strUserId, strGroupId));
        }
    }
}
