/*
 * Attaches display text to an enum field. The text is either a fixed string or the value of a
 * named property read by reflection, and it is worked out again on every read of Value.
 */
namespace DRATELIO.Common.Attributes;

[Serializable]
[AttributeUsage(AttributeTargets.Field)]
public class ToTextAttribute : Attribute
{
    private readonly Func<string?> _valueCallback;

    public ToTextAttribute(Type sourceType, string propertyName)
    {
        _valueCallback = () => DetermineValue(sourceType,propertyName);
    }

    public ToTextAttribute(string value)
    {
        _valueCallback = () => value;
    }

    public string? Value => _valueCallback();

    private static string? DetermineValue(Type type, string propertyName)
    {
        var prop = type.GetProperty(propertyName);

        if (prop == null)
        {
            throw new ArgumentNullException($"Type '{type}' does not have a property with name '{propertyName}'");
        }
        
        object? targetObject =  null;

        // A property with only static accessors is read with a null target. Otherwise an instance
        // is built with the type's parameterless constructor.
        if (prop.GetAccessors().All(a => !a.IsStatic))
        {
            targetObject = Activator.CreateInstance(type);
        }
        
        return prop.GetValue(targetObject)!.ToString();
    }
}
