// Stand-in for VoxelBusters Cross Platform Native Plugins' local notifications and sharing (not VoxelBusters): scheduled notifications are kept in a list, shares are recorded and complete.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	[Flags]
	public enum NotificationType { Badge = 1, Sound = 2, Alert = 4 }

	public enum eNotificationRepeatInterval { }

	public class CrossPlatformNotification
	{
		public class iOSSpecificProperties
		{
			public bool HasAction;
			public string AlertAction;
		}

		public class AndroidSpecificProperties
		{
			public string ContentTitle;
			public string TickerText;
			public string LargeIcon;
		}

		public string AlertBody;
		public DateTime FireDate;
		public IDictionary UserInfo;
		public string SoundName;
		public iOSSpecificProperties iOSProperties;
		public AndroidSpecificProperties AndroidProperties;
	}

	public class NotificationService
	{
		public delegate void ReceivedNotificationResponse(CrossPlatformNotification _notification);

		public static event ReceivedNotificationResponse DidReceiveLocalNotificationEvent;

		/// <summary>Stand-in record (not VoxelBusters): the local notifications scheduled and not cancelled.</summary>
		public readonly List<CrossPlatformNotification> ScheduledNotifications = new List<CrossPlatformNotification>();

		public void RegisterNotificationTypes(NotificationType _notificationTypes)
		{
		}

		public string ScheduleLocalNotification(CrossPlatformNotification _notification)
		{
			ScheduledNotifications.Add(_notification);
			Debug.Log("[Notifications] scheduled at " + _notification.FireDate.ToString("yyyy-MM-dd HH:mm") + ": " + _notification.AlertBody);
			return (ScheduledNotifications.Count - 1).ToString();
		}

		public void CancelAllLocalNotification()
		{
			ScheduledNotifications.Clear();
		}
	}

	public enum eShareResult { CLOSED }

	public class ShareSheet
	{
		public string Text;
		public string ImagePath;

		public void AttachImageAtPath(string _imagePath)
		{
			ImagePath = _imagePath;
		}
	}

	public class Sharing
	{
		public delegate void SharingCompletion(eShareResult _result);

		/// <summary>Stand-in record (not VoxelBusters): every share sheet shown, in order.</summary>
		public readonly List<ShareSheet> Shared = new List<ShareSheet>();

		/// <summary>Shows the share sheet; the player closes it a frame later.</summary>
		public void ShowView(ShareSheet _shareView, SharingCompletion _onCompletion)
		{
			Shared.Add(_shareView);
			Debug.Log("[Sharing] " + _shareView.Text + (_shareView.ImagePath != null ? " + " + _shareView.ImagePath : ""));
			FrameQueue.Later(1, () =>
			{
				if (_onCompletion != null) _onCompletion(eShareResult.CLOSED);
			});
		}
	}
}
