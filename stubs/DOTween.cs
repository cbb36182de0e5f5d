// Stand-in for DOTween (DG.Tweening), the tweening asset, which is not here.
// Yutong_OnlyManualGearHandler only imports the namespace and calls none of its members,
// so the namespace alone is given; the marker type makes it visible to other assemblies.
namespace DG.Tweening
{
    internal static class NamespaceMarker
    {
    }
}
