/*
 * Choices of none, X or Y, used both for flipping and for minimizing.
 */
namespace RhinoNestKernel.Remap
{
	public enum FlipType
	{
		None,
		X,
		Y,
	}

	public enum MinimizeCriterion
	{
		None,
		X,
		Y
	}
}
