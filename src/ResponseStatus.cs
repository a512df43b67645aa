/// <summary>
/// Four outcome levels ordered by severity, from Success (0) to Error (3).
/// </summary>
public enum ResponseStatus
{
    Success = 0,
    Info = 1,
    Warning = 2,
    Error = 3
}
