namespace GameAchievement {
	/// <summary>
	/// ForceUpdate's using names this namespace; nothing in it is called yet.
	/// </summary>
	internal static class GameAchievementInfo {
	}
}
