using UnityEngine;

namespace Host
{
	/// <summary>
	/// The video banner (kept across loads), the analytics auto ping and the floating edge elements.
	/// </summary>
	public static partial class Scenes
	{
		private static void Banner(MenuController menu)
		{
			Build.Obj("AnalyticsAutoPing", null).AddComponent<AnalyticsAutoPing>();
			Float(menu.buttonBack, UIFloatingElement.UIFloatSide.Left);
			Float(menu.money, UIFloatingElement.UIFloatSide.Right);
			Float(menu.purchaseObjects, UIFloatingElement.UIFloatSide.Right);
			// Kept from the first MainMenu load: a second one is not built.
			if (AdColonyInstantVideo.instance != null)
			{
				return;
			}
			// Off screen at the right edge; slides in by xMoveOffset.
			GameObject parent = Build.Obj("AdBanner", null, 0f, 0f, -2f);
			GameObject banner = Build.Obj("AdColonyInstantVideo", parent.transform, 800f, -150f);
			Build.Add<AdColonyInstantVideo>(banner, video =>
			{
				video.xMoveOffset = -250f;
				video.jumpSlide = true;
			});
			Build.Button("ButtonVideo", banner.transform, 0f, 0f, banner, "PlayVideo", "FREE VIDEO", 200f, 80f);
			Build.Sprite("Shine", banner.transform, -60f, 0f, 40f, 80f).gameObject.AddComponent<ShineAdColony>();
			Build.Sprite("Shine", banner.transform, 60f, 0f, 40f, 80f).gameObject.AddComponent<ShineAdColony>();
		}

		private static void Float(GameObject element, UIFloatingElement.UIFloatSide side)
		{
			element.AddComponent<UIFloatingElement>().side = side;
		}
	}
}
