// Plain stand-in for the MoreGamers banner SDK; no ad server is reached.
namespace MG.Utils {
	/// <summary>
	/// Placeholder so the namespace exists; the game uses nothing from it.
	/// </summary>
	public static class MGUtils {}
}
