/*
 * Pages a number of items for a request path and query, then prints the page's items and the
 * page size select, Pagination and PaginationExtended HTML for that request.
 * Usage: dotnet run --project examples/Paging -- "/orders?Status=1&PageSize=5&PageNumber=2" 53
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using OBRETIX.Framework.Helpers;

var pathAndQuery = args[0].Split('?', 2);
var httpContext = new DefaultHttpContext();
httpContext.Request.Path = pathAndQuery[0];
httpContext.Request.QueryString = pathAndQuery.Length > 1 ? new QueryString("?" + pathAndQuery[1]) : QueryString.Empty;
var request = httpContext.Request;

var pagination = new Pagination<string>(
    QueryStringHelpers.GetIntQueryString(request.Query, "PageNumber"),
    QueryStringHelpers.GetIntQueryString(request.Query, "PageSize"));
pagination.BindList(Enumerable.Range(1, int.Parse(args[1])).Select(i => $"Item {i}").ToList());

foreach (var item in pagination.Items)
{
    Console.WriteLine(item);
}

Console.WriteLine(HtmlHelpers.PaginationPageSizeSelectElement(request.Query));
Console.WriteLine(pagination.Pagination(request));
Console.WriteLine(pagination.PaginationExtended(request));
