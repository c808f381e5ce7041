// Stand-in for the Unity engine (UnityEngine): UnityEngine.Advertisements.ShowResult.
namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
	}
}
