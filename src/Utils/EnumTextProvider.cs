/*
 * Turns enum values into display text. GetText first looks for a ToTextAttribute on the enum
 * member. Next it tries a mapping registered with RegisterEnumTexts for the value's runtime type.
 * Otherwise it returns nullValue. A null input returns null even when nullValue is set.
 */
using DRATELIO.Common.Attributes;

namespace DRATELIO.Common.Utils;

[Serializable]
public static class EnumTextProvider
{
    public static string ToText(this Enum enumValue)
    {
        return GetText(enumValue);
    }

    public static string? GetText(object? enumValue, string? nullValue = null)
    {
        if (enumValue == null)
        {
            return null;
        }

        var type = enumValue.GetType();

        var toTextAttribute = GetToTextAttribute(type, enumValue);

        if (toTextAttribute != null)
        {
            return toTextAttribute.Value;
        }

        if (_mappings.ContainsKey(type))
        {
            return _mappings[type].Invoke(enumValue);
        }

        return nullValue;
    }

    /// <summary>
    /// A second registration for the same type throws unless overrideExistingMapping is true, in
    /// which case it replaces the first one.
    /// </summary>
    public static void RegisterEnumTexts<T>(
        Func<T, string> mapping
        , bool overrideExistingMapping = false)
    {
        var key = typeof(T);

        if (_mappings.ContainsKey(key))
        {
            if (!overrideExistingMapping)
            {
                throw new InvalidOperationException($"Enum type '{key.Name}' mapping already registered.");
            }

            _mappings[key] = o => mapping((T)o);
            return;
        }

        _mappings.Add(key, o => mapping((T)o));
    }

    #region Inner mechanics

    private static readonly Dictionary<Type, Func<object, string>> _mappings = [];

    private static ToTextAttribute? GetToTextAttribute(Type type, object value)
    {
        // The member is found by the value's name, so a combined flags value such as "A, B" or an
        // undefined number matches no member and falls through to the registered mapping.
        return type.GetMember(value.ToString()!)
            .FirstOrDefault()
            ?.GetCustomAttributes(typeof(ToTextAttribute), false)
            .FirstOrDefault() as ToTextAttribute;
    }

    #endregion
}
