// Stand-in for the bought asset DOTween: the game only imports its namespace and uses none of its types.
namespace DG.Tweening
{
	// A namespace is only seen by another assembly when it holds a type.
	static class Namespace { }
}
