// Stand-in for DOTween: src only has `using DG.Tweening;`, so the namespace is all it needs.
namespace DG.Tweening { }
