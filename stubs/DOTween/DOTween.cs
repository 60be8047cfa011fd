// Stand-in for the DOTween library: src/CatGunner.cs imports its namespace and calls nothing in it.
namespace DG.Tweening
{
}
