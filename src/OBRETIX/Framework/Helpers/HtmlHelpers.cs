/*
 * Builds raw HTML fragments for Razor views: a validation-error alert, filter dropdowns, text
 * inputs, multi and single selects, checkboxes, star-rating checkboxes and a page-size picker,
 * each returned as an HtmlString so the view writes it without further encoding. Most filter
 * helpers read the current value from the request query string and mark the option whose value
 * equals it exactly. CustomSingleSelectList resolves its selection and then delegates to
 * SingleSelectList, and Stars builds its own items and delegates to Checkbox. The helpers keep no
 * state between calls.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime;
using System.Text;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace OBRETIX.Framework.Helpers;

/// <summary>
/// Every method is stateless and builds its markup with a StringBuilder; option values and most
/// option texts pass through WebUtility.HtmlEncode before insertion.
/// </summary>
public static class HtmlHelpers
{
    /// <summary>
    /// Returns null rather than an empty string when the model state holds no errors, so callers
    /// can test the result before rendering it.
    /// </summary>
    public static HtmlString ShowMessageHelper(ModelStateDictionary modelState)
    {
        var allErrors = modelState.Values.SelectMany(v => v.Errors);
        if (!allErrors.Any()) return null;

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("<div class='row'>");
        stringBuilder.Append("<div class='col-lg-6'>");
        stringBuilder.Append("<div>");
        stringBuilder.Append("<br />");
        stringBuilder.Append($"<div class='alert alert-warning' style='color: #000;'>");
        stringBuilder.Append($"<ul>");
        foreach (var item in allErrors)
        {
            // Encoding first and then restoring only the encoded break tag lets messages carry
            // line breaks while other markup stays escaped: "a<br />b" becomes "a&lt;br /&gt;b"
            // and then "a<br />b" again.
            var errorMessage = WebUtility.HtmlEncode(item.ErrorMessage).Replace("&lt;br /&gt;", "<br />");
            stringBuilder.Append("<li>" + errorMessage + "</li>");
        }
        stringBuilder.Append($"</ul>");
        stringBuilder.Append($"</div>");
        stringBuilder.Append("</div>");
        stringBuilder.Append("</div>");
        stringBuilder.Append("</div>");
        return new HtmlString(stringBuilder.ToString());
    }

    public static HtmlString CustomIsActiveSelectElement(ILocalizator localizator, IQueryCollection queryStrings)
    {
        // A missing key yields the default pair, whose empty Value renders as an empty string, so
        // no option is marked selected.
        string isActive = queryStrings.Where(x => x.Key == "IsActive").FirstOrDefault().Value.ToString();
        if (isActive == null) isActive = "";

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append($"<select class='form-select' name='IsActive'>");
        // The three option values are fixed: -1 for all, 1 for active and 0 for passive; the query
        // value must match one of them exactly as a string.
        stringBuilder.Append(string.Format("<option value='-1' {0}>{1}</option>", isActive == "-1" ? "selected='selected'" : "", localizator.GetKey("Global.All")));
        stringBuilder.Append(string.Format("<option value='1' {0}>{1}</option>", isActive == "1" ? "selected='selected'" : "", localizator.GetKey("Global.Active")));
        stringBuilder.Append(string.Format("<option value='0' {0}>{1}</option>", isActive == "0" ? "selected='selected'" : "", localizator.GetKey("Global.Passive")));

        stringBuilder.Append("</select>");
        return new HtmlString(stringBuilder.ToString());
    }

    /// <summary>
    /// When showAll is true a -1 "all" option comes first, ahead of the caller's items; an item is
    /// selected when its Value equals the query value character for character.
    /// </summary>
    public static HtmlString CustomSelectElement(ILocalizator localizator, IQueryCollection queryStrings, string name, List<SelectListItem> selectListItems, bool showAll = true)
    {
        string @value = queryStrings.Where(x => x.Key == name).FirstOrDefault().Value.ToString();
        if (@value == null) @value = "";

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append($"<select class='form-select' name='{name}'>");
        if (showAll)
        {
            stringBuilder.Append(string.Format("<option value='-1' {0}>{1}</option>", @value == "-1" ? "selected='selected'" : "", localizator.GetKey("Global.All")));
        }

        foreach (var item in selectListItems)
        {
            stringBuilder.Append(string.Format("<option value='{0}' {1}>{2}</option>", WebUtility.HtmlEncode(item.Value), @value == item.Value ? "selected='selected'" : "", WebUtility.HtmlEncode(item.Text)));
        }
        stringBuilder.Append("</select>");
        return new HtmlString(stringBuilder.ToString());
    }

    /// <summary>
    /// Unlike the query-driven helpers, the selection comes from the selectedItem argument,
    /// compared as its string form, so selectedItem 3 selects the item whose Value is "3".
    /// </summary>
    public static HtmlString CustomSelectElementById(string id, string @class, List<SelectListItem> selectListItems, int selectedItem)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append($"<select class='{@class}' id='{id}'>");
        foreach (var item in selectListItems)
        {
            // Looks up the first item whose Value equals the selected number's text, or falls back
            // to an empty string when none matches, so no option is marked.
            var selected = selectListItems.Where(x => x.Value == selectedItem.ToString()).FirstOrDefault()?.Value;
            if (selected == null) selected = "";

            stringBuilder.Append(string.Format("<option value='{0}' {1}>{2}</option>", WebUtility.HtmlEncode(item.Value), selected == item.Value ? "selected='selected'" : "", WebUtility.HtmlEncode(item.Text)));
        }
        stringBuilder.Append("</select>");
        return new HtmlString(stringBuilder.ToString());
    }

    /// <summary>
    /// Items with an empty Value are never chosen; if several items share the query value, the last
    /// one in the list is passed on.
    /// </summary>
    public static HtmlString CustomSingleSelectList(ILocalizator localizator, IQueryCollection queryStrings, string name, List<SelectListItem> selectListItems, bool showAll = true)
    {
        string @value = queryStrings.Where(x => x.Key == name).FirstOrDefault().Value.ToString();
        if (@value == null) @value = "";

        string selectedItem = null;
        foreach (var item in selectListItems)
        {
            if (!string.IsNullOrEmpty(@value) && !string.IsNullOrEmpty(item.Value))
            {
                if (@value == item.Value)
                {
                    selectedItem = item.Value;
                }
            }
        }
        // The resolved value is passed as SingleSelectList's selectedItem and the list is always
        // rendered enabled.
        return SingleSelectList(localizator, name, selectListItems, selectedItem, false);
    }

    public static HtmlString CustomTextInput(IQueryCollection queryStrings, string name, string id, string @class, string placeHolder)
    {
        string filter = queryStrings.Where(x => x.Key == name).FirstOrDefault().Value.ToString();
        if (filter == null) filter = "";
        // The query value is HTML-encoded before it goes into the value attribute, so quotes typed
        // by the user cannot end the attribute.
        string @value = WebUtility.HtmlEncode(filter);

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append($"<input type='text' name='{name}' id='{id}' class='form-control {@class}'  placeholder='{placeHolder}' value='{@value}' autocomplete='off' />");
        return new HtmlString(stringBuilder.ToString());
    }

    /// <summary>
    /// Produces the same text-type input markup as CustomTextInput; only the caller's class and id
    /// set the two apart.
    /// </summary>
    public static HtmlString CustomDateInput(IQueryCollection queryStrings, string name, string id, string @class, string placeHolder)
    {
        string filter = queryStrings.Where(x => x.Key == name).FirstOrDefault().Value.ToString();
        if (filter == null) filter = "";
        string @value = WebUtility.HtmlEncode(filter);

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append($"<input type='text' name='{name}' id='{id}' class='form-control {@class}'  placeholder='{placeHolder}' value='{@value}' autocomplete='off' />");
        return new HtmlString(stringBuilder.ToString());
    }

    public static HtmlString MultiSelectList(string name, List<SelectListItem> selectListItems, List<int> selectedItems = null, bool disabled = false)
    {
        string isDisabled = string.Empty;
        if (disabled) isDisabled = "disabled='disabled'";

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append($"<select class='cselect2 form-control' multiple='multiple' name='{name}' {isDisabled}>");
        if (selectListItems != null && selectListItems.Count > 0)
        {
            foreach (var item in selectListItems)
            {
                // Items with an empty Value are left out, so a placeholder entry never appears in
                // the multi-select.
                if (!string.IsNullOrEmpty(item.Value))
                {
                    int? selectedId = null;
                    if (selectedItems != null && selectedItems.Count > 0)
                    {
                        // Casting to int? makes FirstOrDefault return null when nothing matches;
                        // null.ToString() is "", which never equals a non-empty Value. With
                        // selectedItems [2, 5], the item "5" is selected and "3" is not; a Value
                        // such as "05" would not match 5.
                        selectedId = selectedItems.Cast<int?>().FirstOrDefault(x => x.ToString() == item.Value);
                    }
                    stringBuilder.Append(string.Format("<option value='{0}' {1}>{2}</option>", WebUtility.HtmlEncode(item.Value), selectedId.ToString() == item.Value ? "selected='selected'" : "", WebUtility.HtmlEncode(item.Text)));
                }
            }
        }
        stringBuilder.Append("</select>");

        return new HtmlString(stringBuilder.ToString());
    }

    public static HtmlString SingleSelectList(ILocalizator localizator, string name, List<SelectListItem> selectListItems, dynamic selectedItem = null, bool disabled = false)
    {
        string isDisabled=string.Empty;
        if (disabled) isDisabled = "disabled='disabled'";

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append($"<select class='cselect2 form-control' name='{name}' {isDisabled}>");
        if (selectListItems != null && selectListItems.Count > 0)
        {
         foreach (var item in selectListItems)
            {
                // An item with an empty Value is kept only when its Text equals the localized
                // "Global.Choose" text, so the choose placeholder survives while other blank
                // entries are dropped.
                if (!string.IsNullOrEmpty(item.Value) || item.Text==localizator.GetKey("Global.Choose"))
                {
                    // selectedItem is dynamic and compared through ToString, so an int 7 or a
                    // string "7" both select the item whose Value is "7"; a null selectedItem
                    // selects nothing.
                    stringBuilder.Append(string.Format("<option value='{0}' {1}>{2}</option>", WebUtility.HtmlEncode(item.Value), (selectedItem != null && selectedItem.ToString() == item.Value) ? "selected='selected'" : "", WebUtility.HtmlEncode(item.Text)));
                }
            }
        }               
        stringBuilder.Append("</select>");

        return new HtmlString(stringBuilder.ToString());
    }

    public static HtmlString Checkbox(ILocalizator localizator, string name, List<SelectListItem> selectListItems, string selectedItems = null)
    {
        List<string> selectedValues = new List<string>();
        if (!string.IsNullOrEmpty(selectedItems))
        {
            // Empty entries are dropped but the parts are not trimmed, so "1, 2" gives " 2", which
            // does not match an item Value of "2".
            string[] items = selectedItems.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    selectedValues.Add(items[i]);
                }
            }
        }

        StringBuilder stringBuilder = new StringBuilder();
        if (selectListItems != null && selectListItems.Count > 0)
        {
            foreach (var item in selectListItems)
            {
                if (!string.IsNullOrEmpty(item.Value) || item.Text == localizator.GetKey("Global.Choose"))
                {
                    var isChecked = selectedValues.Contains(item.Value);
                    // Each checkbox id combines name and value so its label can point at it. Text
                    // is inserted without encoding, which Stars relies on for its icon markup, and
                    // item.Disabled adds the disabled attribute.
                    var itemHtml = string.Format("<input type='checkbox' name='{0}' value='{1}' id='Checkbox_{0}_{1}' {3} {4} /> <label for='Checkbox_{0}_{1}'>{2}</label> <br />", name, WebUtility.HtmlEncode(item.Value), item.Text, isChecked ? "checked='checked'" : "", item.Disabled ? "disabled='disabled'" : "");
                    stringBuilder.Append(itemHtml);
                }
            }
        }

        return new HtmlString(stringBuilder.ToString());
    }

    public static HtmlString Stars(ILocalizator localizator, string name, List<SelectListItem> stars, string selectedItems = null)
    {
        List<SelectListItem> starsSelectList = new List<SelectListItem>();
        // Builds exactly five items valued "1" to "5"; item i holds i solid stars followed by 5 -
        // i regular ones, so i = 3 gives three solid and two regular icons.
        for (int i = 1; i <= 5; i++)
        {
            string text = string.Empty;
            for (int k = 0; k < i; k++)
            {
                text += "<i class='fa-solid fa-star'></i>";
            }
            for (int l = i; l < 5; l++)
            {
                text += "<i class='fa-regular fa-star'></i>";
            }
            var selectListItem = new SelectListItem { Text = text, Value = i.ToString() };

            // A rating box stays enabled only if some entry in stars rounds up to its number;
            // "3.2" ceils to 4 and enables the four-star box. Values are parsed with
            // Convert.ToDecimal under the current culture, and non-numeric text throws a
            // FormatException.
            if(stars.Where(x=>Math.Ceiling(Convert.ToDecimal(x.Value))== i).FirstOrDefault() == null)
            {
                selectListItem.Disabled = true;
            }

            starsSelectList.Add(selectListItem);
        }
        return Checkbox(localizator, name, starsSelectList, selectedItems);
    }

    public static HtmlString PaginationPageSizeSelectElement(IQueryCollection queryStrings)
    {
        string name = "PageSize";

        // No option is selected when PageSize is absent or holds any value other than 25, 50, 75
        // or 100.
        string @value = queryStrings.Where(x => x.Key == name).FirstOrDefault().Value.ToString();
        if (@value == null) @value = "";

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append($"<select class='form-select' name='{name}'>");
        stringBuilder.Append(string.Format("<option value='{0}' {1}>{2}</option>", 25, @value == "25" ? "selected='selected'" : "", "25"));
        stringBuilder.Append(string.Format("<option value='{0}' {1}>{2}</option>", 50, @value == "50" ? "selected='selected'" : "", "50"));
        stringBuilder.Append(string.Format("<option value='{0}' {1}>{2}</option>", 75, @value == "75" ? "selected='selected'" : "", "75"));
        stringBuilder.Append(string.Format("<option value='{0}' {1}>{2}</option>", 100, @value == "100" ? "selected='selected'" : "", "100"));
        stringBuilder.Append("</select>");
        return new HtmlString(stringBuilder.ToString());
    }

    /// <summary>
    /// Returns null when the dictionary is null or empty. A name with no entry yields a default
    /// pair with a null list, so the result holds only the "all" item, or is empty when showAll is
    /// false.
    /// </summary>
    public static List<SelectListItem> PaginationFilterSelectItemList(this Dictionary<string, List<SelectListItem>> keyValuePairs, ILocalizator localizator, string name, bool showAll = true)
    {
        if (keyValuePairs == null || keyValuePairs.Count == 0) { return null; }

        var items = keyValuePairs.Where(x => x.Key == name).FirstOrDefault().Value;
        var list = new List<SelectListItem>();

        if (showAll)
        {
            list.Add(new SelectListItem { Text = localizator.GetKey("Global.All"), Value = "-1" });
        }

        if (items != null && items.Count > 0)
        {
            // The same SelectListItem objects are added rather than copies, so changing one in the
            // returned list also changes it in the dictionary's list.
            list.AddRange(items);
        }
        return list;
    }
}
