/*
 * Holds one page of items plus the total page count, clamping the requested page number and size
 * when constructed. The Bind methods count the whole source, derive PageCount and take the
 * requested slice. InitItems, SetItem and SetItems fill Items by hand instead, with SetPageCount
 * supplying the count. Named dropdown option lists can be kept alongside the page for filtering in
 * the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;

namespace OBRETIX.Framework.Helpers;

public class Pagination<T> where T : class
{
    /// <summary>
    /// Page numbers below 1 become 1. Sizes of zero or less, or above 1000, fall back to 25, while
    /// int.MaxValue is kept as an explicit size.
    /// </summary>
    public Pagination(int pageNumber, int pageSize)
    {
        PageNumber = pageNumber <= 0 ? 1 : pageNumber;

        if (pageSize <= 0)
        {
            PageSize = 25;
            return;
        }

        if (pageSize == int.MaxValue)
        {
            PageSize = int.MaxValue;
            return;
        }

        if (pageSize > 1000)
        {
            PageSize = 25;
            return;
        }

        PageSize = pageSize;
    }

    public int PageNumber { get; private set; }

    public int PageSize { get; private set; }

    public int PageCount { get; private set; }

    public List<T> Items { get; private set; }

    public Dictionary<string, List<SelectListItem>> FilterSelectGroups { get; private set; }

    public async Task BindWithNoLockAsync(IQueryable<T> query)
    {
        // Example: 53 rows at size 25 give ceiling(2.12) = 3 pages, and page 3 skips 50 rows and
        // takes the last 3. A page past the end yields an empty list.
        PageCount = (int)Math.Ceiling(query.Count() / (double)PageSize);
        var skipCount = (PageNumber - 1) * PageSize;

        Items = await query.Skip(skipCount).Take(PageSize).ToListAsync();
    }

    public void BindList(IQueryable<T> query)
    {
        PageCount = (int)Math.Ceiling(query.Count() / (double)PageSize);
        var skipCount = (PageNumber - 1) * PageSize;

        Items = query.Skip(skipCount).Take(PageSize).ToList();
    }

    public void BindList(List<T> query)
    {
        PageCount = (int)Math.Ceiling(query.Count() / (double)PageSize);
        var skipCount = (PageNumber - 1) * PageSize;

        Items = query.Skip(skipCount).Take(PageSize).ToList();
    }

    public void SetFilterSelectGroup(string name, List<SelectListItem> selectListItems)
    {
        FilterSelectGroups ??= [];
        // Dictionary.Add throws if the same name is registered twice.
        FilterSelectGroups.Add(name, selectListItems);
    }

    public void SetPageCount(int pageCount)
    {
        PageCount = pageCount;
    }

    public void InitItems()
    {
        Items = [];
    }

    public void SetItem(T item)
    {
        // Items stays null until a Bind method or InitItems has run, so one of them must come
        // first.
        Items.Add(item);
    }

    public void SetItems(List<T> items)
    {
        Items.AddRange(items);
    }
}
