// Stand-in for Unity's Android Java bridge (UnityEngine.AndroidJavaObject/AndroidJavaClass) (not Unity): a phone with the Unity activity and its package manager; other Java calls are printed and return nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Stand-in device state (not Unity): the package names installed on the phone.</summary>
		public static readonly List<string> installedPackages = new List<string>();

		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return (T)Invoke(methodName, args);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public T GetStatic<T>(string fieldName)
		{
			return (T)Invoke(fieldName, new object[0]);
		}

		/// <summary>The Java members the phone answers; anything else is logged and gives Java null.</summary>
		object Invoke(string member, object[] args)
		{
			switch (className + "." + member)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity":
					return new AndroidJavaObject("android.app.Activity");
				case "android.app.Activity.getPackageManager":
					return new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.content.pm.PackageManager.getLaunchIntentForPackage":
					return installedPackages.Contains((string)args[0]) ? new AndroidJavaObject("android.content.Intent") : null;
				case "com.telbetor.promotion.Unity3d.Unity3dHelper.loadPromotion":
				case "com.telbetor.promotion.Unity3d.Unity3dHelper.showPromotion":
					StandIns.PromotionPlugin.Call(member);
					return null;
			}
			Debug.Log("[Android] " + className + "." + member + "(" + string.Join(", ", args) + ")");
			return null;
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}
	}
}
