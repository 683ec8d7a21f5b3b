// Stand-in for the cross-promotion Android plugin (Java class com.telbetor.promotion.Unity3d.Unity3dHelper) (not the plugin): a load reports "PromotionDidLoad" when its download is done, two seconds later; a show reports "PromotionDidClose" a frame later; both by UnitySendMessage to OnNativeMessage.
using UnityEngine;

namespace StandIns
{
	internal static class PromotionPlugin
	{
		internal static void Call(string method)
		{
			Debug.Log("[Promotion] " + method);
			bool load = method == "loadPromotion";
			FrameQueue.Later(load ? 120 : 1, () => EngineLoop.SendToAll("OnNativeMessage", load ? "PromotionDidLoad" : "PromotionDidClose", false));
		}
	}
}
