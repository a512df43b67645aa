/*
 * Renders a Pagination result as a nav list of page links built from the current request. Both
 * methods return null when there is nothing to page, meaning no items or at most one page.
 * Pagination takes the current page from the query string, falling back to the object's
 * PageNumber. It keeps the other query parameters and shows two pages either side of the current
 * one, with first and last links and ellipses. PaginationExtended lists every page instead and
 * builds its base URL through QueryStringHelpers.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;

namespace OBRETIX.Framework.Helpers;

public static class PaginationHelper
{
    public static HtmlString Pagination<T>(this Pagination<T> pagination, HttpRequest httpRequest) where T : class
    {
        if (pagination == null || pagination.Items == null || pagination.Items.Count == 0)
        {
            return null;
        }

        if (pagination.PageCount <= 1)
        {
            return null;
        }

        var pageNumber = pagination.PageNumber;
        var pageSize = pagination.PageSize;
        var queryString = httpRequest.Query;

        // A PageNumber parameter overrides the object's page number, and Convert.ToInt32 throws on
        // non-numeric text.
        if (queryString is { Count: > 0 })
        {
            var qsPageNumber = queryString.Where(x => x.Key == "PageNumber")?.FirstOrDefault().Value.ToString() ?? "";
            if (!string.IsNullOrEmpty(qsPageNumber))
            {
                pageNumber = Convert.ToInt32(qsPageNumber);
            }

            var qsPageSize = queryString.Where(x => x.Key == "PageSize")?.FirstOrDefault().Value.ToString() ?? "";
            if (!string.IsNullOrEmpty(qsPageSize))
            {
                var n = Convert.ToInt32(qsPageSize);
            }
        }

        // Every parameter except PageNumber is copied back into the links, so filters and PageSize
        // carry over. The trailing & is trimmed and PageNumber= goes last, so each link only has
        // to append a number.
        var queryStr = string.Empty;
        foreach (var query in queryString)
        {
            if (query.Key != "PageNumber")
            {
                queryStr += $"{query.Key}={Uri.EscapeDataString(query.Value.ToString())}&";
            }
        }

        if (!string.IsNullOrEmpty(queryStr))
        {
            queryStr = queryStr.Remove(queryStr.Length - 1);
            queryStr += "&PageNumber=";
        }
        else
        {
            queryStr += "PageNumber=";
        }

        // The prefix is HTML-encoded once, so & becomes &amp; inside the href. Example:
        // /orders?Status=1&PageNumber= plus 4 links to page 4.
        var url = HtmlEncoder.Default.Encode($"{httpRequest.Path}?{queryStr}");

        var sb = new System.Text.StringBuilder();
        sb.Append("<nav>");
        sb.Append("<ul class='pagination' style='justify-content: left !important;'>");
        
        // First (« ) and previous (‹) links appear only after page 1.
        if (pageNumber > 1)
        {
            sb.Append(string.Format("<li class='page-item'><a class='page-link' href='{0}'>«</a></li>", url + 1));
            sb.Append(string.Format("<li class='page-item'><a class='page-link' href='{0}'>‹</a></li>", url + (pageNumber - 1).ToString()));
        }
        
        // Example: page 6 of 10 shows 1 … 4 5 6 7 8 … 10. On page 3 startPage is 1, so there is no
        // leading page-1 link or ellipsis.
        var startPage = Math.Max(1, pageNumber - 2);
        var endPage = Math.Min(pagination.PageCount, pageNumber + 2);
        
        if (startPage > 1)
        {
            sb.Append(string.Format("<li class='page-item'><a class='page-link' href='{0}'>1</a></li>", url + 1));
            // No ellipsis when startPage is 2, because page 1 comes directly before it.
            if (startPage > 2)
            {
                sb.Append("<li class='page-item'><span class='page-link'>...</span></li>");
            }
        }
        
        for (int i = startPage; i <= endPage; i++)
        {
            sb.Append(string.Format("<li class='page-item {0}'><a class='page-link' href='{1}'>{2}</a></li>", i == pageNumber ? "active" : "", url + i.ToString(), i));
        }
        
        // The trailing ellipsis is left out when endPage is the second-to-last page, since the
        // last-page link follows it directly.
        if (endPage < pagination.PageCount)
        {
            if (endPage < pagination.PageCount - 1)
            {
                sb.Append("<li class='page-item'><span class='page-link'>...</span></li>");
            }
            sb.Append(string.Format("<li class='page-item'><a class='page-link' href='{0}'>{1}</a></li>", url + pagination.PageCount.ToString(), pagination.PageCount));
        }
        
        // Next and last links appear only before the final page.
        if (pageNumber < pagination.PageCount)
        {
            sb.Append(string.Format("<li class='page-item'><a class='page-link' href='{0}'>›</a></li>", url + (pageNumber + 1).ToString()));
            sb.Append(string.Format("<li class='page-item'><a class='page-link' href='{0}'>»</a></li>", url + pagination.PageCount.ToString()));
        }
        
        sb.Append("</ul>");
        sb.Append("</nav>");
        return new HtmlString(sb.ToString());
    }

    public static HtmlString PaginationExtended<T>(this Pagination<T> pagination, HttpRequest httpRequest) where T : class
    {
        if (pagination == null || pagination.Items == null || pagination.Items.Count == 0)
        {
            return null;
        }

        if (pagination.PageCount <= 1)
        {
            return null;
        }

        // Starts at 1 rather than the object's PageNumber, so without a PageNumber parameter the
        // first page is marked active.
        var pageNumber = 1;
            
        var qsPageNumber = QueryStringHelpers.GetQueryString(httpRequest.Query, "PageNumber");
        if (!string.IsNullOrEmpty(qsPageNumber))
        {
            pageNumber = Convert.ToInt32(qsPageNumber);
        }
            
        var qsPageSize = QueryStringHelpers.GetQueryString(httpRequest.Query, "PageSize");
        if (!string.IsNullOrEmpty(qsPageSize))
        {
            var n = Convert.ToInt32(qsPageSize);
        }

        // The query is taken with PageNumber stripped and put after the path, PageNumber= goes
        // last and the whole is encoded, so each link appends a page number.
        var query = QueryStringHelpers.RemoveQueryStringByKey(httpRequest.QueryString.ToString(), "PageNumber");
        var url = $"{httpRequest.Path}?{query}{(query.Length > 0 ? "&" : "")}PageNumber=";

        url = HtmlEncoder.Default.Encode(url);

        var sb = new System.Text.StringBuilder();
        sb.Append("<nav>");
        sb.Append("<ul class='pagination' style='justify-content: left !important;'>");
        // The previous link shows from page 2 on.
        if (pageNumber > 1)
        {
            sb.Append(string.Format("<li class='page-item'><a class='page-link' href='{0}'><</a></li>", url + (pageNumber - 1).ToString()));
        }
        for (int i = 1; i <= pagination.PageCount; i++)
        {
            sb.Append(string.Format("<li class='page-item {0}'><a class='page-link' href='{1}'>{2}</a></li>", i == pageNumber ? "active" : "", url + i.ToString(), i));
        }
        // The next link shows before the final page.
        if (pageNumber < pagination.PageCount)
        {
            sb.Append(string.Format("<li class='page-item'><a class='page-link' href='{0}'>></a></li>", url + (pageNumber + 1).ToString()));
        }
        sb.Append("</ul>");
        sb.Append("</nav>");
        return new HtmlString(sb.ToString());
    }
}
