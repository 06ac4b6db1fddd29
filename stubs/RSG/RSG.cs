// Stand-in for the RSG namespace (a promise library). The game imports it but uses nothing from it;
// C# needs one type in a namespace for its `using` to compile, and this is that type.
namespace RSG
{
    internal static class NamespaceAnchor
    {
    }
}
