/*
 * Checks the small value helpers: reading and removing query string keys, count formatting, and
 * the ResponseView and ResponseViewApp result types. Each test builds its own inputs, and queries
 * come from TestRequests.Query.
 */
using System;
using System.Collections.Generic;
using FluentValidation.Results;
using Microsoft.AspNetCore.Identity;
using OBRETIX.Framework.Helpers;
using Xunit;
using static OBRETIX.Framework.Tests.TestRequests;

namespace OBRETIX.Framework.Tests;

public class ValueHelpersTests
{
    [Fact]
    public void QueryStringHelpers_ReadAndRemoveValues()
    {
        var query = Query("?PageNumber=4&Name=Ada&Text=abc&Empty=");

        // Missing and empty keys both read as -1, while a non-numeric value throws
        // FormatException.
        Assert.Equal(4, QueryStringHelpers.GetIntQueryString(query, "PageNumber"));
        Assert.Equal(-1, QueryStringHelpers.GetIntQueryString(query, "Missing"));
        Assert.Equal(-1, QueryStringHelpers.GetIntQueryString(query, "Empty"));
        Assert.Throws<FormatException>(() => QueryStringHelpers.GetIntQueryString(query, "Text"));

        Assert.Equal("Ada", QueryStringHelpers.GetQueryString(query, "Name"));
        // The lookup for "name" gives an empty string, not null, although Name=Ada is in the
        // query.
        Assert.Equal("", QueryStringHelpers.GetQueryString(query, "name"));

        // Removing PageNumber also drops the leading ? and re-encodes the rest, so %20 comes back
        // as +.
        Assert.Equal("Status=1&Name=a+b", QueryStringHelpers.RemoveQueryStringByKey("?Status=1&PageNumber=2&Name=a%20b", "PageNumber"));
    }

    [Fact]
    public void ToFormatCount_GroupsTheTurkishWayAndPrintsNullAsZero()
    {
        // Thousands are grouped with dots, and a null count prints as "0".
        Assert.Equal("1.234.567", 1234567.ToFormatCount());
        Assert.Equal("0", ((int?)null).ToFormatCount());
    }

    [Fact]
    public void ResponseView_CarriesStatusPayloadAndCount()
    {
        // A ResponseView made with only a message has Error status.
        Assert.Equal(ResponseStatus.Error, new ResponseView("failed").ResponseStatus);

        var parameters = new object[] { 1 };
        var response = new ResponseView<string>("ok", ResponseStatus.Success, "data", 53, parameters);
        // Clone gives a new object with equal values, but CustomParameters is the same array
        // instance, so a change to it shows in both.
        var clone = Assert.IsType<ResponseView<string>>(response.Clone());

        Assert.NotSame(response, clone);
        Assert.Equal(("ok", ResponseStatus.Success, "data", (int?)53), (clone.Message, clone.ResponseStatus, clone.Data, clone.TotalDataCount));
        Assert.Same(parameters, clone.CustomParameters);
    }

    [Fact]
    public void ResponseViewApp_CollectsErrorsAndTheInsertedId()
    {
        var app = new ResponseViewApp();
        // String and IdentityError errors are appended in call order, each under the property name
        // "error".
        app.AddError("first");
        app.AddError(new List<IdentityError> { new() { Description = "identity" } });
        app.AddError("second");
        Assert.Equal(new[] { "first", "identity", "second" }, app.ValidationResult.Errors.ConvertAll(x => x.ErrorMessage));
        Assert.All(app.ValidationResult.Errors, x => Assert.Equal("error", x.PropertyName));

        var replacement = new ValidationResult(new[] { new ValidationFailure("Name", "required") });
        // Passing a whole ValidationResult replaces the collected one rather than merging into it.
        app.AddError(replacement);
        Assert.Same(replacement, app.ValidationResult);

        app.SetInsertedId(42);
        Assert.Equal(42, app.InsertedId);
    }
}
