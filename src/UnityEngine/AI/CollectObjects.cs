namespace UnityEngine.AI
{
	public enum CollectObjects
	{
		All = 0,
		Volume = 1,
		/// <summary>
		/// Children has no explicit value, so it takes 2, following Volume = 1.
		/// </summary>
		Children
	}
}
