using System.Net;
using System.Text.RegularExpressions;
using Npgsql;

namespace OdinWebCommon.Tests;

/// <summary>
/// A visitor of the running site with one browser's user agent and cookies, and the site's database.
/// </summary>
public sealed class Site(string strUserAgent = Site.Desktop)
{
    public const string BaseUrl = "http://127.0.0.1:8080/";
    public const string Desktop = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36";
    private const string ConnectionString = "Host=127.0.0.1;Database=odinweb;Username=odinweb;Password=odinweb";
    private readonly HttpClient objClient = CreateClient(strUserAgent);

    private static HttpClient CreateClient(string strUserAgent)
    {
        // Redirects are not followed, so tests see the 3xx response itself. The cookie container
        // keeps this visitor's session between requests.
        HttpClient objClient = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() });
        objClient.DefaultRequestHeaders.Add("User-Agent", strUserAgent);
        return objClient;
    }

    /// <summary>
    /// Throws on any non-success status, redirects included.
    /// </summary>
    public Task<string> GetAsync(string strPath) => objClient.GetStringAsync(BaseUrl + strPath);

    /// <summary>
    /// Opens the page, then posts it back with its hidden state and the "name=value" fields (the button's among them).
    /// </summary>
    public async Task<HttpResponseMessage> PostBackAsync(string strPath, params string[] arrFields)
    {
        // Only hidden fields named with two leading underscores are scraped, and only when the
        // name, id and value attributes appear in that order. Values are HTML-decoded so they post
        // back as the page holds them.
        Dictionary<string, string> dictForm = Regex.Matches(await GetAsync(strPath), "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"")
            .ToDictionary(objMatch => objMatch.Groups[1].Value, objMatch => WebUtility.HtmlDecode(objMatch.Groups[2].Value));
        foreach (string strField in arrFields)
        {
            // Each field must be "name=value" with no further '=' in the value. It replaces any
            // scraped field of the same name.
            dictForm[strField.Split('=')[0]] = strField.Split('=')[1];
        }
        return await objClient.PostAsync(BaseUrl + strPath, new FormUrlEncodedContent(dictForm));
    }

    /// <summary>
    /// The first value the SQL returns, with $1, $2... bound to the values.
    /// </summary>
    public static object? Scalar(string strSql, params object[] arrValues)
    {
        using NpgsqlConnection objConnection = new NpgsqlConnection(ConnectionString);
        objConnection.Open();
        using NpgsqlCommand objCommand = new NpgsqlCommand(strSql, objConnection);
        foreach (object objValue in arrValues)
        {
            // Unnamed parameters bind to $1, $2... in the order given.
            objCommand.Parameters.Add(new NpgsqlParameter { Value = objValue });
        }
        return objCommand.ExecuteScalar();
    }

    /// <summary>
    /// A new id that no other test uses.
    /// </summary>
    public static string NewId(string strPrefix) => strPrefix + Random.Shared.Next(100000, 999999);
}
