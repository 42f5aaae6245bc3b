/*
 * Exercises OfflineFundTrans.aspx end to end, seeding users directly into tblWAUser and,
 * optionally, tblUserProfile, then posting the form back. A matching submit must answer 302 to the
 * payment gateway. Its request value is reversed by DecryptRedirect using the layout
 * EncryptQueryStrings writes: salt, IV, cipher text, then HMAC. The Clear test checks which page
 * each user agent is sent to. The rules test walks format, inactive account, mismatch and missing
 * profile cases.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace OdinWebCommon.Tests;

/// <summary>
/// The full offline fund transfer page, OfflineFundTrans.aspx, with its users set up in the database.
/// </summary>
public class OfflineFundTransPageTests
{
    private const string Page = "OfflineFundTrans.aspx";

    /// <summary>
    /// A new user with registered details (email, mobile, PAN) in WEBADMIN, and a profile in OCPROFILE when bInProfile.
    /// </summary>
    private static string AddUser(string strGroupId, int nStatus, bool bInProfile)
    {
        string strUserId = Site.NewId("U");
        // Every user gets the same registered email, mobile and PAN, so the literals in the tests
        // match or miss them on purpose.
        Site.Scalar("INSERT INTO tblWAUser VALUES ($1, $2, 'trader@odin.in', '9876543210', 'ABCDE1234F', $3)", strUserId, strGroupId, nStatus);
        if (bInProfile)
        {
            // The codes are built from the ids, so user U5 in G1 gets UserCode UCU5 and GroupCode
            // GCG1, and the manager id is OM1; the expected redirect query relies on this.
            Site.Scalar("INSERT INTO tblUserProfile VALUES ($1, $2, 'UC' || $1, 'GC' || $2, 'OM1')", strUserId, strGroupId);
        }
        return strUserId;
    }

    private static Task<HttpResponseMessage> SubmitAsync(string strUserId, string strParam1, string strParam2)
    {
        // The id is lowercased, so the page must find the user regardless of case.
        return new Site().PostBackAsync(Page, "txtClientID=" + strUserId.ToLower(), "txtparam1=" + strParam1, "txtparam2=" + strParam2, "btnSubmit=Submit");
    }

    /// <summary>
    /// The query string that the redirect to the payment gateway carries (salt, IV, cipher text, HMAC), its HMAC checked
    /// and decrypted with the keys that PBKDF2 derives from the page's key and the salt.
    /// </summary>
    private static string DecryptRedirect(HttpResponseMessage objResponse)
    {
        string strLocation = objResponse.Headers.Location!.OriginalString;
        Assert.StartsWith("/PaymentGateway/SendData.aspx?request=", strLocation);
        byte[] bytData = Convert.FromBase64String(WebUtility.UrlDecode(strLocation.Split("request=")[1]));
        // The first 16 bytes are the salt; the 64 derived bytes split into the AES key (0 to 31)
        // and the HMAC key (32 to 63), the same order as the two GetBytes(32) calls.
        byte[] bytKeys = Rfc2898DeriveBytes.Pbkdf2("QUERY_STRING_KEY_PLACEHOLDER", bytData[..16], 100000, HashAlgorithmName.SHA256, 64);
        // The tag is the last 32 bytes and covers everything before it.
        Assert.Equal(HMACSHA256.HashData(bytKeys[32..], bytData[..^32]), bytData[^32..]);
        using Aes objAes = Aes.Create();
        objAes.Key = bytKeys[..32];
        // The IV sits at bytes 16 to 31 and the cipher text between it and the tag; DecryptCbc's
        // default PKCS7 padding matches the encryptor's.
        return Encoding.UTF8.GetString(objAes.DecryptCbc(bytData[32..^32], bytData[16..32]));
    }

    [Fact]
    public async Task PageShowsTheConfiguredParameterFieldsAndTheDisclaimer()
    {
        string strPage = await new Site().GetAsync(Page);

        Assert.Contains(">Email Id / Mobile No:</div>", strPage);
        Assert.Contains(">PAN:</div>", strPage);
        Assert.Contains("id=\"hidparam1\" type=\"hidden\" value=\"E,M\"", strPage);
        Assert.Contains("id=\"hidparam2\" type=\"hidden\" value=\"P\"", strPage);
        Assert.Contains("\"Please enter Email Id / Mobile No:\"", strPage);
        Assert.Contains("\"Please enter PAN:\"", strPage);
        Assert.Contains("An offline fund transfer request is processed", strPage);
    }

    [Fact]
    public async Task SubmitWithMatchingDetailsWritesTheSessionAndRedirectsToThePaymentGateway()
    {
        string strUserId = AddUser("G1", 1, true);

        // The email differs in case and the PAN is lowercase, yet the request must match; the
        // recorded row holds the email lowercased and the PAN uppercased.
        HttpResponseMessage objResponse = await SubmitAsync(strUserId, "Trader@odin.in", "abcde1234f");

        Assert.Equal(HttpStatusCode.Found, objResponse.StatusCode);
        string strQuery = DecryptRedirect(objResponse);
        // The session id is created during the request, so it is read back from the query before
        // the exact comparison.
        string strSessionId = strQuery.Split("SessionId=")[1].Split('&')[0];
        // The whole string is compared, so the order of the pairs is part of the contract.
        Assert.Equal($"UserID={strUserId}&UserCode=UC{strUserId}&GroupId=G1&Product=DIRECT&SessionId={strSessionId}&DealerCode=UC{strUserId}&GroupCode=GCG1&ManagerId=OM1&SSO=Y", strQuery);
        Assert.Equal(strUserId, Site.Scalar("SELECT sUserId FROM tblODINXPlaza WHERE sSessionId = $1", strSessionId));
        Assert.Equal("G1", Site.Scalar("SELECT sGroupId FROM tblWADietSession WHERE sUserId = $1 AND sSessionId = $2", strUserId, strSessionId));
        Assert.Equal(true, Site.Scalar("SELECT bMatched FROM tblOfflineFundTransRequest WHERE sUserId = $1 AND sEmailId = 'trader@odin.in' AND sPANNo = 'ABCDE1234F'", strUserId));
    }

    [Theory]
    [InlineData(Site.Desktop, "action=\"OfflineFundTrans.aspx\"")]
    [InlineData("Mozilla/5.0 (iPhone; CPU iPhone OS 17_0 like Mac OS X) Mobile/15E148", "action=\"/LBS/OfflineFundTransM.aspx\"")]
    [InlineData("Mozilla/5.0 (Linux; Android 14; SM-X710) AppleWebKit/537.36 Chrome/120.0 Safari/537.36", "action=\"/Tablet/OfflineFundTransTablet.aspx\"")]
    public async Task ClearSendsEachDeviceToItsOwnPage(string strUserAgent, string strAction)
    {
        HttpResponseMessage objResponse = await new Site(strUserAgent).PostBackAsync(Page, "txtClientID=U1", "txtparam1=x", "txtparam2=y", "btnClear=Clear");

        string strPage = await objResponse.Content.ReadAsStringAsync();
        Assert.Contains(strAction, strPage);
        // After Clear the text box is rendered without a value but keeps its maxlength of 10.
        Assert.Matches("name=\"txtClientID\"[^>]*maxlength=\"10\" />", strPage);
    }

    [Fact]
    public async Task SubmitRulesAndErrorPaths()
    {
        string strActive = AddUser("G1", 1, true);
        string strInactive = AddUser("G1", 0, true);
        string strWebAdminOnly = AddUser("G7", 1, false);

        Assert.Contains("Invalid details provided", await (await SubmitAsync(strActive, "not-an-email", "ABCDE1234F")).Content.ReadAsStringAsync());
        Assert.Contains("Your account is not active, please contact your broker", await (await SubmitAsync(strInactive, "9876543210", "ABCDE1234F")).Content.ReadAsStringAsync());

        // A mismatch still records the request, with bMatched false, but writes no session.
        Assert.Contains("The details provided do not match the registered details", await (await SubmitAsync(strActive, "9999999999", "ABCDE1234F")).Content.ReadAsStringAsync());
        Assert.Equal(0L, Site.Scalar("SELECT count(*) FROM tblWADietSession WHERE sUserId = $1", strActive));
        Assert.Equal(false, Site.Scalar("SELECT bMatched FROM tblOfflineFundTransRequest WHERE sUserId = $1", strActive));

        // With no profile row, UserInfo falls back to an empty new row, so the redirect still goes
        // out carrying the WEBADMIN group.
        Assert.Contains("&GroupId=G7&", DecryptRedirect(await SubmitAsync(strWebAdminOnly, "9876543210", "ABCDE1234F")));
    }
}
