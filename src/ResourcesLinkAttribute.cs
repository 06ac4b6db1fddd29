using System;

/// <summary>
/// Marks a string field as the path of an asset under Resources of the given type.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ResourcesLinkAttribute : Attribute
{
    public readonly Type type;

    public ResourcesLinkAttribute(Type type)
    {
        this.type = type;
    }
}
