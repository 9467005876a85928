// Plain stand-in for the MoreGamers banner SDK; no ad server is reached.
namespace MG.Enums {
	public enum BannerSize {
		DEFAULT = 0
	}
}
