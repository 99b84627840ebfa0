// Stand-in for the Google Play Games plugin: ForceUpdate only names the namespace in a `using` and calls nothing,
// so one empty type holds it.
namespace GooglePlayGames
{
	public class PlayGamesPlatform { }
}
