// Stand-in for Unity's UnityEngine.UI namespace (the uGUI library). The game imports it but uses
// nothing from it (its UI is NGUI); C# needs one type in a namespace for its `using` to compile,
// and this is that type.
namespace UnityEngine.UI
{
    internal static class NamespaceAnchor
    {
    }
}
