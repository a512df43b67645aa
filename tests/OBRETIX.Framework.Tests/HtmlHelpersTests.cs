/*
 * Checks the HTML strings that HtmlHelpers builds for filter controls, form controls, star ratings
 * and filter select groups, comparing each helper's output with exact or partial markup. Queries
 * come from TestRequests.Query and labels from TestLocalizator, so translated text shows up as
 * "T:" plus the key. That lets the expected strings name the translation key directly. Each test
 * builds its own inputs, and the shared localizator field holds no state.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using OBRETIX.Framework.Helpers;
using Xunit;
using static OBRETIX.Framework.Tests.TestRequests;

namespace OBRETIX.Framework.Tests;

public class HtmlHelpersTests
{
    /// <summary>
    /// Its GetKey turns each key into "T:" + key, so expected markup such as "T:Global.All" shows
    /// which key a helper translated.
    /// </summary>
    private readonly TestLocalizator _localizator = new();

    /// <summary>
    /// Builds one item per value, in order, with Text "Item " + value, so Items("1", "2") gives
    /// ("1", "Item 1") and ("2", "Item 2"). No item is marked Selected, so any selected attribute
    /// in the output comes from the helper itself.
    /// </summary>
    private static List<SelectListItem> Items(params string[] values)
    {
        var items = new List<SelectListItem>();
        foreach (var value in values) items.Add(new SelectListItem { Value = value, Text = "Item " + value });
        return items;
    }

    [Fact]
    public void ShowMessageHelper_ListsEveryErrorEncodedExceptLineBreaks()
    {
        var modelState = new ModelStateDictionary();
        // With no errors the helper returns null rather than an empty alert, which is why this is
        // checked before any error is added and before .Value is read.
        Assert.Null(HtmlHelpers.ShowMessageHelper(modelState));

        // The first message holds both a bare "<" and a "<br />"; the expected output has "<"
        // encoded as "&lt;" while the line break stays literal.
        modelState.AddModelError("Name", "a < b<br />c");
        modelState.AddModelError("Email", "second");
        var html = HtmlHelpers.ShowMessageHelper(modelState).Value;

        Assert.Contains("<div class='alert alert-warning' style='color: #000;'><ul><li>a &lt; b<br />c</li><li>second</li></ul>", html);
        // Errors under two different keys must land in one list, not one <ul> per key.
        Assert.Single(Regex.Matches(html, "<ul>"));
    }

    [Fact]
    public void FilterControls_ShowTheQueryValue()
    {
        // Name is the URL-encoded text "<b>", so the text input assertion below expects the
        // decoded value HTML-encoded again.
        var query = Query("?IsActive=0&Status=2&Name=%3Cb%3E&Date=2024-01-02&PageSize=50");

        var isActive = HtmlHelpers.CustomIsActiveSelectElement(_localizator, query).Value;
        // IsActive=0 marks the Passive option selected; the All option carries value -1.
        Assert.Contains("<option value='-1' >T:Global.All</option><option value='1' >T:Global.Active</option><option value='0' selected='selected'>T:Global.Passive</option>", isActive);

        var select = HtmlHelpers.CustomSelectElement(_localizator, query, "Status", Items("1", "2")).Value;
        // The All option with value -1 comes first, and Status=2 in the query selects Item 2; the
        // next assertion shows that passing false leaves out the All option.
        Assert.Equal("<select class='form-select' name='Status'><option value='-1' >T:Global.All</option><option value='1' >Item 1</option><option value='2' selected='selected'>Item 2</option></select>", select);
        Assert.DoesNotContain("value='-1'", HtmlHelpers.CustomSelectElement(_localizator, query, "Status", Items("1", "2"), false).Value);

        var single = HtmlHelpers.CustomSingleSelectList(_localizator, query, "Status", Items("1", "2")).Value;
        Assert.Contains("<option value='1' >Item 1</option><option value='2' selected='selected'>Item 2</option>", single);

        Assert.Contains("<option value='50' selected='selected'>50</option>", HtmlHelpers.PaginationPageSizeSelectElement(query).Value);
        // An empty query marks no page size as selected.
        Assert.DoesNotContain("selected", HtmlHelpers.PaginationPageSizeSelectElement(Query("")).Value);

        // The two spaces after the class value are part of the expected markup, so this assertion
        // fails if that spacing changes.
        Assert.Contains("name='Name' id='n' class='form-control c'  placeholder='p' value='&lt;b&gt;'", HtmlHelpers.CustomTextInput(query, "Name", "n", "c", "p").Value);
        Assert.Contains("name='Date' id='d' class='form-control c'  placeholder='p' value='2024-01-02'", HtmlHelpers.CustomDateInput(query, "Date", "d", "c", "p").Value);
    }

    [Fact]
    public void FormControls_MarkTheSelectedItems()
    {
        // Two items with an empty value go to the front: the choose entry and one labelled
        // "skipped".
        var choose = new SelectListItem { Value = "", Text = "T:Global.Choose" };
        var items = Items("1", "2", "3");
        items.Insert(0, new SelectListItem { Value = "", Text = "skipped" });
        items.Insert(0, choose);

        var single = HtmlHelpers.SingleSelectList(_localizator, "S", items, 2, true).Value;
        // The output keeps the empty-value option whose text is T:Global.Choose and leaves out the
        // other empty-value one, selects value 2, and carries disabled='disabled' with true as the
        // last argument.
        Assert.Equal("<select class='cselect2 form-control' name='S' disabled='disabled'><option value='' >T:Global.Choose</option><option value='1' >Item 1</option><option value='2' selected='selected'>Item 2</option><option value='3' >Item 3</option></select>", single);

        var multi = HtmlHelpers.MultiSelectList("M", items, new List<int> { 1, 3 }).Value;
        // MultiSelectList leaves out both empty-value items, the choose entry included, and marks
        // each value found in the id list.
        Assert.Equal("<select class='cselect2 form-control' multiple='multiple' name='M' ><option value='1' selected='selected'>Item 1</option><option value='2' >Item 2</option><option value='3' selected='selected'>Item 3</option></select>", multi);
        // Values -1 and 0 still appear as ordinary options, and only 1 is selected because only 1
        // is in the list.
        Assert.Equal("<select class='cselect2 form-control' multiple='multiple' name='M' ><option value='-1' >Item -1</option><option value='0' >Item 0</option><option value='1' selected='selected'>Item 1</option></select>", HtmlHelpers.MultiSelectList("M", Items("-1", "0", "1"), new List<int> { 1 }).Value);
        // Without an id list no option is selected.
        Assert.DoesNotContain("selected", HtmlHelpers.MultiSelectList("M", Items("-1", "0")).Value);

        var byId = HtmlHelpers.CustomSelectElementById("sid", "cls", Items("1", "2"), 2).Value;
        Assert.Equal("<select class='cls' id='sid'><option value='1' >Item 1</option><option value='2' selected='selected'>Item 2</option></select>", byId);

        // Checked values come as a comma-separated string with a trailing comma, "1,3,"; each
        // checkbox id is "Checkbox_" + name + "_" + value.
        var checkbox = HtmlHelpers.Checkbox(_localizator, "C", Items("1", "2", "3"), "1,3,").Value;
        Assert.Contains("value='1' id='Checkbox_C_1' checked='checked'", checkbox);
        Assert.Contains("value='2' id='Checkbox_C_2'  ", checkbox);
        Assert.Contains("value='3' id='Checkbox_C_3' checked='checked'", checkbox);
    }

    [Fact]
    public void Stars_GivesFiveRatingsAndDisablesThoseNoItemHas()
    {
        // The items carry the values "1" and "3.5", and "4" is the chosen value.
        var html = HtmlHelpers.Stars(_localizator, "R", Items("1", "3.5"), "4").Value;

        // One checkbox per rating from 1 to 5, although only two items are given.
        Assert.Equal(5, Regex.Matches(html, "type='checkbox'").Count);
        Assert.Contains("value='1' id='Checkbox_R_1'   />", html);
        // Expected: ratings 2, 3 and 5 are disabled; 1 matches an item and stays enabled; 4, the
        // chosen value, is checked and not disabled.
        Assert.Contains("value='2' id='Checkbox_R_2'  disabled='disabled' />", html);
        Assert.Contains("value='3' id='Checkbox_R_3'  disabled='disabled' />", html);
        Assert.Contains("value='4' id='Checkbox_R_4' checked='checked'  />", html);
        Assert.Contains("value='5' id='Checkbox_R_5'  disabled='disabled' />", html);
        // Each label draws its rating as solid stars followed by regular stars up to five, so
        // rating 2 gives two solid and three regular.
        Assert.Contains("<label for='Checkbox_R_2'><i class='fa-solid fa-star'></i><i class='fa-solid fa-star'></i><i class='fa-regular fa-star'></i><i class='fa-regular fa-star'></i><i class='fa-regular fa-star'></i></label>", html);
    }

    [Fact]
    public void FilterSelectGroup_GivesTheNamedGroupWithAllFirst()
    {
        var pagination = new Pagination<string>(1, 25);
        pagination.SetFilterSelectGroup("Status", Items("1", "2"));
        pagination.SetFilterSelectGroup("Type", Items("9"));

        var list = pagination.FilterSelectGroups.PaginationFilterSelectItemList(_localizator, "Status");
        // The Status list starts with an All item, value -1, before the group's own items.
        Assert.Equal(new[] { "-1", "1", "2" }, list.ConvertAll(x => x.Value));
        Assert.Equal("T:Global.All", list[0].Text);

        var noAll = pagination.FilterSelectGroups.PaginationFilterSelectItemList(_localizator, "Status", false);
        Assert.Equal(new[] { "1", "2" }, noAll.ConvertAll(x => x.Value));

        // Setting a group under a name already used throws ArgumentException, so each name can be
        // set once per Pagination.
        Assert.Throws<System.ArgumentException>(() => pagination.SetFilterSelectGroup("Status", Items("3")));
    }
}
