/*
 * Copies public property values from one object to another by name. Each readable source property
 * that matches a writable destination property is assigned, unless the destination property has
 * DoNotCopyAttribute.
 */
using System.Reflection;
using DRATELIO.Common.Attributes;

namespace DRATELIO.Common.Extensions;

[Serializable]
public static class GenericExtensions
{

    public static void CopyPropertiesTo<T, TU>(
        this T source,
        TU dest)
    {
        // Properties come from the static types T and TU, not from the runtime types of the
        // arguments.
        var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
        var destProps = typeof(TU).GetProperties().Where(x => x.CanWrite).ToList();

        foreach (var sourceProperty in sourceProps)
        {
            if (destProps.All(x => x.Name != sourceProperty.Name)) continue;

            var destinationProperty = destProps.First(x => x.Name == sourceProperty.Name);
            if(destinationProperty.CanWrite && destinationProperty.GetCustomAttribute<DoNotCopyAttribute>() == null) destinationProperty.SetValue(dest, sourceProperty.GetValue(source, null), null);
        }
    }

    public static T Copy<T>(
        this T source)
        where T:class, new()
    {
        // The copy is shallow, so reference-typed property values are shared with the source.
        var copy = new T();
        source.CopyPropertiesTo(copy);
        return copy;
    }

}
