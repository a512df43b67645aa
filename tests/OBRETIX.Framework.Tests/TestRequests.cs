/*
 * What a caller of the library hands in: requests built on ASP.NET Core's DefaultHttpContext and a
 * tiny ILocalizator whose GetKey returns "T:" plus the key.
 */
using System;
using System.Globalization;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using OBRETIX.Framework.Helpers;

namespace OBRETIX.Framework.Tests;

public class TestLocalizator : ILocalizator
{
    public int GetUserLanguageId() => throw new NotSupportedException();
    public CultureInfo GetUserCultureInfo() => throw new NotSupportedException();
    public JObject GetTranslationsByUserLanguage() => throw new NotSupportedException();
    public string GetKey(string key) => "T:" + key;
}

public static class TestRequests
{
    public static HttpRequest Request(string path, string queryString = "")
    {
        var httpContext = new DefaultHttpContext();
        httpContext.Request.Path = path;
        httpContext.Request.QueryString = new QueryString(queryString);
        return httpContext.Request;
    }

    public static IQueryCollection Query(string queryString) => Request("/", queryString).Query;
}
