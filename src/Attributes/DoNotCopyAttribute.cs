/*
 * Marks properties that CopyPropertiesTo leaves unchanged on the destination.
 */
namespace DRATELIO.Common.Attributes;

[Serializable]
[AttributeUsage(AttributeTargets.Property)]
public class DoNotCopyAttribute: Attribute
{
    
}
