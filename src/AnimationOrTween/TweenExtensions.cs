using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween {
	/// <summary>
	/// Direction that the tween's play will continue.
	/// </summary>
	
	public enum Direction {
		/// <summary>
		/// The values act as signs: Reverse -1, Forward 1, and Toggle 0.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	
	public enum EnableCondition {
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
	
	public enum DisableCondition {
		/// <summary>
		/// The sign pairs with Direction: -1 follows Reverse and 1 follows Forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
