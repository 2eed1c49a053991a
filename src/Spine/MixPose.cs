namespace Spine {

	/// <summary>
	/// Setup is 0, so a default-initialised MixPose is Setup. CurrentLayered is 2.
	/// </summary>
	public enum MixPose {
		/// <summary> Rendering setup pose; results in the pose animation.</summary>
		Setup,

		/// <summary> Modifies existing posed values to approach the pose animation.</summary>
		Current,

		/// <summary> Unlike in <see cref="Current"/>, Handled as if in layer 0, then the value is set rather than mixed.
		/// Secondary alphas are used for mixing IK constraints and transforms constraints.</summary>
		CurrentLayered
	}
}
