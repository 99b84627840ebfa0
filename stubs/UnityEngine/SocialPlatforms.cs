// Stand-in for the Unity engine's UnityEngine.SocialPlatforms namespace: ForceUpdate only names it in a `using` and
// calls nothing, so one empty type holds it.
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { }
}
