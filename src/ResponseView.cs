/*
 * Packages the outcome of a service call for its caller. ResponseView carries a message and
 * status, and its generic subclass adds a payload, an optional total count and extra parameters.
 * ResponseViewApp collects validation failures and the id of a created record.
 */
using System;
using System.Collections.Generic;
using FluentValidation.Results;
using Microsoft.AspNetCore.Identity;

public class ResponseView : ICloneable
{
    /// <summary>
    /// Status defaults to Error, so a successful response must pass its status explicitly.
    /// </summary>
    public ResponseView(string message, ResponseStatus responseStatus = ResponseStatus.Error)
    {
        this.Message = message;
        this.ResponseStatus = responseStatus;
    }

    public string Message { get; set; } = null!;
    public ResponseStatus ResponseStatus { get; set; }

    public object Clone()
    {
        // The copy is shallow: a generic response's Data and CustomParameters stay shared with the
        // original.
        return this.MemberwiseClone();
    }
}

public class ResponseView<T> : ResponseView
    where T : class
{
    public ResponseView(string message, ResponseStatus responseStatus, T data, int? totalDataCount = null, object[]? customParameters = null) : base(message, responseStatus)
    {
        this.Data = data;
        this.TotalDataCount = totalDataCount;
        CustomParameters = customParameters;
    }

    public T Data { get; set; } = null!;
    public int? TotalDataCount { get; set; }
    public object[]? CustomParameters { get; set; }
}

public class ResponseViewApp
{
    public ValidationResult ValidationResult { get; set; }
    public int InsertedId { get; set; }

    public ResponseViewApp()
    {
    }

    /// <summary>
    /// Replaces any earlier result, so failures added before this call are dropped.
    /// </summary>
    public void AddError(ValidationResult validationResult)
    {
        this.ValidationResult = validationResult;
    }

    public void AddError(IEnumerable<IdentityError> identityErrors)
    {
        // Earlier failures are kept, and each Identity error is added as a failure keyed "error".
        if (this.ValidationResult == null)
            this.ValidationResult = new ValidationResult();
        foreach (IdentityError error in identityErrors)
            this.ValidationResult.Errors.Add(new ValidationFailure("error", error.Description));
    }

    public void AddError(string errorMessage)
    {
        // A result with no failures is swapped for a fresh one; otherwise the message is appended
        // to the existing failures.
        if (this.ValidationResult == null || this.ValidationResult.Errors == null || this.ValidationResult.Errors.Count == 0)
            this.ValidationResult = new ValidationResult() { };
        this.ValidationResult.Errors.Add(new ValidationFailure("error", errorMessage));
    }

    public void SetInsertedId(int id)
    {
        this.InsertedId = id;
    }
}
