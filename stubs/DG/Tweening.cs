// Stands in for the DOTween namespace DG.Tweening, which only has to exist.
namespace DG.Tweening
{
    internal static class TweeningNamespace
    {
    }
}
