/*
 * Checks how Pagination<T> clamps its page number and size, and how it cuts one page out of a
 * list, an IQueryable or an Entity Framework Core query. It also checks the two pager HTML blocks
 * it renders. Bound creates a Pagination and binds the strings "1" to count, so PageCount and
 * Items are filled before any pager is drawn. Hrefs and Labels pull link targets and link texts
 * out of the markup, so the tests compare plain lists rather than whole HTML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using OBRETIX.Framework.Helpers;
using Xunit;
using static OBRETIX.Framework.Tests.TestRequests;

namespace OBRETIX.Framework.Tests;

public class Order
{
    public int Id { get; set; }
}

/// <summary>
/// A minimal context with one Orders set, run on the in-memory provider to exercise
/// BindWithNoLockAsync.
/// </summary>
public class OrdersContext(DbContextOptions<OrdersContext> options) : DbContext(options)
{
    public DbSet<Order> Orders => Set<Order>();
}

public class PaginationTests
{
    private static List<string> Numbered(int count) => Enumerable.Range(1, count).Select(i => i.ToString()).ToList();

    private static Pagination<string> Bound(int pageNumber, int pageSize, int count)
    {
        var pagination = new Pagination<string>(pageNumber, pageSize);
        pagination.BindList(Numbered(count));
        return pagination;
    }

    /// <summary>
    /// Turns &amp;amp; back into &amp;, so the expected URLs read as plain query strings.
    /// </summary>
    private static List<string> Hrefs(string html) => Regex.Matches(html, "href='([^']*)'").Select(m => m.Groups[1].Value.Replace("&amp;", "&")).ToList();

    /// <summary>
    /// Captures the text of each page-link: arrows, page numbers and "...".
    /// </summary>
    private static List<string> Labels(string html) => Regex.Matches(html, "class='page-link'[^>]*>([^<]*)<").Select(m => m.Groups[1].Value).ToList();

    [Fact]
    public void Constructor_ClampsPageNumberAndSize()
    {
        // Page number 0 becomes 1 and page size 0 becomes 25; below, size 1001 also falls back to
        // 25 while 1000 is kept.
        var clamped = new Pagination<string>(0, 0);
        Assert.Equal((1, 25), (clamped.PageNumber, clamped.PageSize));
        Assert.Equal(25, new Pagination<string>(-3, 1001).PageSize);
        Assert.Equal(1000, new Pagination<string>(1, 1000).PageSize);
        Assert.Equal(int.MaxValue, new Pagination<string>(1, int.MaxValue).PageSize);
    }

    [Fact]
    public async Task Bind_CountsPagesAndTakesTheRequestedSlice()
    {
        // 53 items at 5 per page give ceil(53 / 5) = 11 pages, and page 2 skips 5 and takes items
        // 6 to 10.
        var fromList = Bound(2, 5, 53);
        Assert.Equal(11, fromList.PageCount);
        Assert.Equal(new[] { "6", "7", "8", "9", "10" }, fromList.Items);

        // The last page, 11, holds only the 3 items left after 50.
        var fromQuery = new Pagination<string>(11, 5);
        fromQuery.BindList(Numbered(53).AsQueryable());
        Assert.Equal(new[] { "51", "52", "53" }, fromQuery.Items);
        // Page 12 lies past the end and yields an empty list rather than an error.
        Assert.Empty(Bound(12, 5, 53).Items);

        // Naming the store after the test gives this test its own in-memory database.
        var options = new DbContextOptionsBuilder<OrdersContext>().UseInMemoryDatabase(nameof(Bind_CountsPagesAndTakesTheRequestedSlice)).Options;
        using var context = new OrdersContext(options);
        context.Orders.AddRange(Enumerable.Range(1, 53).Select(i => new Order { Id = i }));
        context.SaveChanges();
        // Page 3 of size 25 over 53 rows: 3 pages, with rows 51 to 53 left for the last one.
        // Ordering by Id keeps the slice predictable.
        var fromDb = new Pagination<Order>(3, 25);
        await fromDb.BindWithNoLockAsync(context.Orders.OrderBy(x => x.Id));
        Assert.Equal(3, fromDb.PageCount);
        Assert.Equal(new[] { 51, 52, 53 }, fromDb.Items.Select(x => x.Id));
    }

    [Fact]
    public void FillingByHand_AddsItemsAndSetsPageCount()
    {
        // InitItems is called first to give an empty list; SetItem and SetItems then append to it,
        // and SetPageCount sets PageCount without binding.
        var pagination = new Pagination<string>(1, 25);
        pagination.InitItems();
        pagination.SetItem("a");
        pagination.SetItems(new List<string> { "b", "c" });
        pagination.SetPageCount(7);
        Assert.Equal(new[] { "a", "b", "c" }, pagination.Items);
        Assert.Equal(7, pagination.PageCount);
    }

    [Fact]
    public void Pagination_ShowsTwoPagesEitherSideWithFirstLastAndEllipses()
    {
        // Bound at page 1, but the request says PageNumber=6 and the pager marks 6 active, so the
        // current page is taken from the request.
        var html = Bound(1, 5, 53).Pagination(Request("/orders", "?Status=1&PageNumber=6")).Value;

        // Two pages either side of 6 give 4 to 8, with pages 1 and 11 and ellipses for the gaps,
        // between « ‹ and › ».
        Assert.Equal(new[] { "«", "‹", "1", "...", "4", "5", "6", "7", "8", "...", "11", "›", "»" }, Labels(html));
        Assert.All(Hrefs(html), href => Assert.StartsWith("/orders?Status=1&PageNumber=", href));
        // « goes to 1, ‹ to 5, then the page links, then › to 7 and » to 11; the ellipses carry no
        // link.
        Assert.Equal(new[] { "1", "5", "1", "4", "5", "6", "7", "8", "11", "7", "11" }, Hrefs(html).Select(h => h.Split('=').Last()));
        Assert.Contains("<li class='page-item active'><a class='page-link' href='/orders?Status=1&amp;PageNumber=6'>6</a></li>", html);
        // Other query values keep their encoding: the & inside Name stays %26.
        Assert.Equal("/orders?Name=Tom%20%26%20Jerry&PageNumber=2", Hrefs(Bound(1, 5, 53).Pagination(Request("/orders", "?Name=Tom%20%26%20Jerry")).Value).Last(h => h.EndsWith("=2")));

        // On page 4 of 7, pages 2 to 6 plus 1 and 7 leave no gap, so no ellipsis appears.
        Assert.Equal(new[] { "«", "‹", "1", "2", "3", "4", "5", "6", "7", "›", "»" }, Labels(Bound(4, 5, 35).Pagination(Request("/orders")).Value));
        // On the first page « and ‹ are left out; on the last page, in the next line, › and » are.
        Assert.Equal(new[] { "1", "2", "3", "...", "7", "›", "»" }, Labels(Bound(1, 5, 35).Pagination(Request("/orders")).Value));
        Assert.Equal(new[] { "«", "‹", "1", "...", "5", "6", "7" }, Labels(Bound(7, 5, 35).Pagination(Request("/orders")).Value));
    }

    [Fact]
    public void PaginationExtended_ListsEveryPageWithLinksToTheSamePath()
    {
        var html = Bound(1, 5, 53).PaginationExtended(Request("/orders", "?Status=1&PageNumber=2")).Value;
        var hrefs = Hrefs(html);
        // 13 links fit one previous link to 1, eleven page links and one next link to 3.
        Assert.Equal(13, hrefs.Count);
        Assert.Equal("/orders?Status=1&PageNumber=1", hrefs[0]);
        Assert.Equal("/orders?Status=1&PageNumber=3", hrefs[3]);
        Assert.Equal("/orders?Status=1&PageNumber=3", hrefs[12]);
        Assert.Contains("<li class='page-item active'><a class='page-link' href='/orders?Status=1&amp;PageNumber=2'>2</a></li>", html);

        var reordered = Hrefs(Bound(1, 5, 53).PaginationExtended(Request("/orders", "?PageNumber=6&Status=1")).Value);
        // With PageNumber before Status in the query, the links still put Status first and
        // PageNumber last.
        Assert.Equal("/orders?Status=1&PageNumber=7", reordered[7]);

        var plain = Hrefs(Bound(1, 5, 53).PaginationExtended(Request("/orders")).Value);
        // On page 1 with no query the previous link drops out, leaving eleven page links and next:
        // 12 in all.
        Assert.Equal(12, plain.Count);
        Assert.Equal("/orders?PageNumber=2", plain[1]);
        Assert.Equal("/orders?PageNumber=2", plain[11]);
    }

    [Fact]
    public void Pagers_ReturnNullWithNoItemsOrOnePage()
    {
        var request = Request("/orders");
        // Covers one full page, a page beyond that only page, an unbound Pagination and a null
        // reference. The null case works because the pagers are called as extension methods.
        foreach (var pagination in new[] { Bound(1, 25, 25), Bound(2, 25, 25), new Pagination<string>(1, 25), null })
        {
            Assert.Null(pagination.Pagination(request));
            Assert.Null(pagination.PaginationExtended(request));
        }
    }
}
