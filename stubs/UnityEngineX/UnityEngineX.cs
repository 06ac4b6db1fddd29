// Stand-in for the UnityEngineX namespace. The game imports it (PauseButton) but uses nothing from
// it; C# needs one type in a namespace for its `using` to compile, and this is that type.
namespace UnityEngineX
{
    internal static class NamespaceAnchor
    {
    }
}
