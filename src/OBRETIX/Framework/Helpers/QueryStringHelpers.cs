/*
 * Reads single values from a request's query collection by exact, case-sensitive key, and removes
 * one key from a query string.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;

namespace OBRETIX.Framework.Helpers;

public static class QueryStringHelpers
{
    public static int GetIntQueryString(IQueryCollection keyValuePairs, string key)
    {
        var v = keyValuePairs.Where(x => x.Key == key)?.FirstOrDefault().Value.ToString() ?? "";
        if (string.IsNullOrEmpty(v))
        {
            // -1 marks a missing or empty value, while non-numeric text makes Convert.ToInt32
            // throw.
            return -1;
        }

        return Convert.ToInt32(v);
    }

    public static string GetQueryString(IQueryCollection keyValuePairs, string key)
    {
        var v = keyValuePairs.Where(x => x.Key == key)?.FirstOrDefault().Value.ToString() ?? "";
        return string.IsNullOrEmpty(v) ? "" : v;
    }

    public static string RemoveQueryStringByKey(string query, string key)
    {
        // ParseQueryString decodes the pairs and ToString re-encodes the rest, so the output
        // encoding can differ from the input.
        var nameValueCollection = System.Web.HttpUtility.ParseQueryString(query);
        nameValueCollection.Remove(key);
        return nameValueCollection.ToString();
    }
}
