/// <summary>
/// The game's ad manager: the ad library's manager bound to this type, reached as AdManager.Instance.
/// </summary>
public class AdManager : MIVEFEN.MoPubLib.AdManagerBase<AdManager>
{
}
