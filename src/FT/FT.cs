using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;

namespace FT
{
    /// <summary>
    /// The base of the site's pages: the folders they link and the names their log lines carry.
    /// </summary>
    public class BasePage : Page
    {
        #region Properties

        /// <summary>
        /// The application-absolute URL of the style sheet folder.
        /// </summary>
        public static string CSSFolder
        {
            get { return VirtualPathUtility.ToAbsolute("~/CSS/"); }
        }

        /// <summary>
        /// The application-absolute URL of the script folder.
        /// </summary>
        public static string JSFolder
        {
            get { return VirtualPathUtility.ToAbsolute("~/JS/"); }
        }

        /// <summary>
        /// The folder of the page, which names its module.
        /// </summary>
        protected string ModuleName
        {
            // For "~/LBS/OfflineFundTransM.aspx" this gives "~/LBS/", and PageName gives
            // "OfflineFundTransM.aspx".
            get { return VirtualPathUtility.GetDirectory(AppRelativeVirtualPath); }
        }

        /// <summary>
        /// The file name of the page.
        /// </summary>
        protected string PageName
        {
            get { return VirtualPathUtility.GetFileName(AppRelativeVirtualPath); }
        }

        /// <summary>
        /// The signed-in user's name; empty for an anonymous visitor.
        /// </summary>
        protected string GlobalUserName
        {
            // Context.User is null where no authentication module set it. An anonymous identity
            // gives an empty name.
            get { return Context.User == null ? string.Empty : Context.User.Identity.Name; }
        }

        /// <summary>
        /// The session id of the visitor.
        /// </summary>
        protected string GlobalSessionId
        {
            // Page.Session throws where session state is off, so a page that logs must keep it on.
            get { return Session.SessionID; }
        }

        #endregion
    }

    /// <summary>
    /// Tells the device of the current request from its user agent.
    /// </summary>
    public static class Utility
    {
        #region Methods

        /// <summary>
        /// True for a phone or a tablet.
        /// </summary>
        public static bool IsMobileDevice()
        {
            return Regex.IsMatch(UserAgent, "Mobi|Android|iPhone|iPad|iPod|BlackBerry|Windows Phone", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// True for a tablet: an iPad, a tablet, or Android without "Mobile".
        /// </summary>
        public static bool IsTabletDevice()
        {
            // Both patterns match iPads and Android tablets, so test this before IsMobileDevice.
            // An Android agent with no "Mobi" after it counts as a tablet; a phone's "Mobile
            // Safari" does not.
            return Regex.IsMatch(UserAgent, "iPad|Tablet|Android(?!.*Mobi)", RegexOptions.IgnoreCase);
        }

        private static string UserAgent
        {
            // A request without the header gives null, which Regex.IsMatch would reject.
            get { return HttpContext.Current.Request.UserAgent ?? string.Empty; }
        }

        #endregion
    }
}
