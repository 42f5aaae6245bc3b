/*
 * Drives the LBS upload page over plain HTTP and in headless Chromium, then checks both the
 * rendered markup and the rows left in tblLBSUploadData. Each test that writes picks its own
 * random rid, so counting rows by nRid sees only that test's work. A submit with a client id must
 * store exactly one row, while Clear and a blocked client-side validation must store none.
 */
using PuppeteerSharp;
using Xunit;

namespace OdinWebCommon.Tests;

/// <summary>
/// The LBS upload page, LBS/OfflineFundTransM.aspx.
/// </summary>
public class LBSPageTests
{
    /// <summary>
    /// Random.Next excludes its upper bound, so rids fall in 100000 to int.MaxValue - 1, above the
    /// rid=1 the markup test requests.
    /// </summary>
    private static int NewRid() => Random.Shared.Next(100000, int.MaxValue);

    /// <summary>
    /// count(*) comes back as a long, which is why the tests compare with 1L and 0L.
    /// </summary>
    private static object? CountRows(int nRid) => Site.Scalar("SELECT count(*) FROM tblLBSUploadData WHERE nRid = $1", nRid);

    [Fact]
    public async Task PageShowsItsFormWithTheNamesFromTheDatabase()
    {
        string strPage = await new Site().GetAsync("LBS/OfflineFundTransM.aspx?rid=1");

        Assert.Matches(@"<title>\s*Offline Fund Transfer\s*</title>", strPage);
        Assert.Contains("id=\"txtClientID\"", strPage);
        Assert.Contains("value=\"Submit\"", strPage);
        Assert.Contains("\"Please enter User Id\"", strPage);
        Assert.Contains("\"User Id may hold letters and digits only\"", strPage);
    }

    [Fact]
    public async Task SubmitStoresTheRowWithTheRidOfTheQueryString()
    {
        int nRid = NewRid();
        string strClientId = Site.NewId("C");

        // Sending btnSubmit's name and value is what makes ASP.NET raise that button's click on
        // the postback.
        HttpResponseMessage objResponse = await new Site().PostBackAsync("LBS/OfflineFundTransM.aspx?rid=" + nRid, "txtClientID=" + strClientId, "btnSubmit=Submit");

        Assert.Equal(200, (int)objResponse.StatusCode);
        Assert.Equal(1L, CountRows(nRid));
        Assert.Equal(strClientId, Site.Scalar("SELECT sClientId FROM tblLBSUploadData WHERE nRid = $1", nRid));
    }

    [Fact]
    public async Task ClearEmptiesTheFieldsAndStoresNothing()
    {
        int nRid = NewRid();

        HttpResponseMessage objResponse = await new Site().PostBackAsync("LBS/OfflineFundTransM.aspx?rid=" + nRid, "txtClientID=C123", "btnClear=Clear");

        // An empty value attribute shows the text box was rendered blank after Clear, not echoed
        // from the post.
        Assert.Matches("name=\"txtClientID\"[^>]* value=\"\"", await objResponse.Content.ReadAsStringAsync());
        Assert.Equal(0L, CountRows(nRid));
    }

    [Fact]
    public async Task RequiredValidatorStopsSubmitWithoutUserIdInTheBrowser()
    {
        int nRid = NewRid();
        await using IBrowser objBrowser = await Puppeteer.LaunchAsync(new LaunchOptions { ExecutablePath = "/usr/bin/chromium", Args = ["--no-sandbox"] });
        await using IPage objPage = await objBrowser.NewPageAsync();
        await objPage.GoToAsync(Site.BaseUrl + "LBS/OfflineFundTransM.aspx?rid=" + nRid);

        // With no User Id typed, the required validator should cancel the postback in the browser;
        // waiting for network idle lets any request that did go out finish before rows are
        // counted.
        await objPage.ClickAsync("#btnSubmit");
        await objPage.WaitForNetworkIdleAsync();

        Assert.Contains("Please enter User Id", await objPage.EvaluateExpressionAsync<string>("document.getElementById('ForgotPwdValidationSummary').innerText"));
        Assert.Equal(0L, CountRows(nRid));
    }
}
