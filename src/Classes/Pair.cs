namespace DRATELIO.Common.Classes;

/// <summary>
/// Represents a pair of objects
/// </summary>
/// <param name="First"></param>
/// <param name="Second"></param>
/// <typeparam name="T"></typeparam>
public record Pair<T>(
    T First,
    T Second)
    where T : class;
