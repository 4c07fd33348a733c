namespace NFysics.Common
{
	/// <summary>
	/// What happens when a force is added to a body that already has a force of the same name.
	/// </summary>
	public enum ForceStackType
	{
		/// <summary>Both forces act.</summary>
		Add,
		/// <summary>Only one force of the name acts: while one is there, a new one is not added.</summary>
		Replace,
		/// <summary>The two merge into one with the stronger vector and the longer expiration.</summary>
		Merge,
		/// <summary>The new force takes the old one's place.</summary>
		Overwrite,
		/// <summary>The new force is dropped.</summary>
		Ignore
	}
}
