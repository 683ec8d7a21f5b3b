/*
 * Schedules a single local reminder through the NativePlugins NotificationService once the player
 * has agreed to it. When the app pauses, it stores the next fire time and schedules the
 * notification; when it resumes, it cancels all local notifications. The answer to
 * askForNotifications is stored as "enableNotifications". If that answer is false and debug mode
 * is off, the next schedule or clear call removes this component.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;

public class NotificationsSystem : MonoBehaviour {

	public bool bDebugNotifications;

	public static NotificationsSystem instance;

	public DateTime notificationDate;

	public bool cheatMode;

	eNotificationRepeatInterval REPEAT_INTERVAL;

	private CrossPlatformNotification _notification;

	/// <summary>
	/// Builds the notification with the localized daily text as its body, a sound, an Android
	/// title, ticker and large icon, firing at the given date.
	/// </summary>
	CrossPlatformNotification CreateNotification( DateTime _notificationDate, eNotificationRepeatInterval _repeatInterval ){
		
		// Create user info dictionary
		IDictionary _userInfo	= new Dictionary<string, string>();
		_userInfo["data"]	= "add what is required";
		
		// Configure device specific properties
		CrossPlatformNotification.iOSSpecificProperties _iOSProperties	= new CrossPlatformNotification.iOSSpecificProperties ();
		_iOSProperties.HasAction	= true; 
		_iOSProperties.AlertAction	= "alert action";
		
		CrossPlatformNotification.AndroidSpecificProperties _androidProperties	= new CrossPlatformNotification.AndroidSpecificProperties ();
		_androidProperties.ContentTitle	= "Rush";
		_androidProperties.TickerText		= "ticker ticks over here";
		_androidProperties.LargeIcon		= "notificationImage.png";

		// Construct final notification object
		CrossPlatformNotification _notification	= new CrossPlatformNotification ()
		{
			AlertBody				= ScriptLocalization.notification_daily,
			FireDate				= _notificationDate,
			UserInfo				= _userInfo,
			SoundName				= "Notification1.mp3",
			iOSProperties			= _iOSProperties,
			AndroidProperties		= _androidProperties
		};
		
		return _notification;
	}

	void Awake(){
		instance = this;
	}

	void OnDestroy(){
		// The event is static, so the handler is removed here to keep it from calling into a
		// destroyed component.
		NotificationService.DidReceiveLocalNotificationEvent -= OnReceivingLocalNotification;
	}

	void OnApplicationPause(bool pauseStatus){
		// Until the player has answered, nothing is scheduled and the component stays for the answer.
		if(!ES2.Exists("enableNotifications")) return;
		if(pauseStatus){
			// Saved before scheduling, because setNotification reads the fire date back from
			// storage.
			saveNotificationData();
			setNotification();
		} else clearNofications();
	}

	/// <summary>
	/// Asks once whether to send the daily reminder; the answer is saved as "enableNotifications".
	/// </summary>
	public void askForNotifications(){
		if(!ES2.Exists("enableNotifications")){
			string[] _buttonTitles = { ScriptLocalization.yes, ScriptLocalization.no };
			NPBinding.UI.ShowAlertDialogWithMultipleButtons(ScriptLocalization.notification_permission, ScriptLocalization.ask_for_notification, _buttonTitles, notificationsAnswered);
		}
	}

	void notificationsAnswered(string _buttonPressed){
		// The pressed title is compared with the localized yes text, so any other button stores
		// false.
		ES2.Save(_buttonPressed.Equals(ScriptLocalization.yes), "enableNotifications");
	}

	public void setNotification(){
		// Only a stored yes or debug mode schedules anything; otherwise only this component is
		// destroyed, not its GameObject.
		if((ES2.Exists("enableNotifications") && ES2.Load<bool>("enableNotifications")) || bDebugNotifications){
			NPBinding.NotificationService.RegisterNotificationTypes( NotificationType.Alert |
				NotificationType.Badge |
				NotificationType.Sound
			);

			if(bDebugNotifications){
				// Debug mode fires one minute from now and skips the stored date.
				_notification = CreateNotification ( DateTime.Now.AddMinutes(1), REPEAT_INTERVAL );
			} else {
				// Rebuilt from the ticks that saveNotificationData stored.
				notificationDate = new DateTime(ES2.Load<long>("notificationDate"));
				_notification = CreateNotification (notificationDate, REPEAT_INTERVAL );
			}

			NPBinding.NotificationService.ScheduleLocalNotification( _notification );

			// Removed first, so repeated calls keep the handler attached once.
			NotificationService.DidReceiveLocalNotificationEvent -= OnReceivingLocalNotification;
			NotificationService.DidReceiveLocalNotificationEvent += OnReceivingLocalNotification;
		} else Destroy(this);
	}

	public void clearNofications(){
		if((ES2.Exists("enableNotifications") && ES2.Load<bool>("enableNotifications")) || bDebugNotifications)
			NPBinding.NotificationService.CancelAllLocalNotification();
		else Destroy(this);
	}

	public void saveNotificationData(){
		// The fire time is one day after now, moved back to 20:00 when it would land at or after
		// 20:00. At 21:30 it becomes 20:00 tomorrow; at 10:00 it stays 10:00 tomorrow. cheatMode
		// uses the device clock instead of UnbiasedTime.
		DateTime calcDate = cheatMode ? DateTime.Now : UnbiasedTime.Instance.Now();
		DateTime date = calcDate.AddDays(1);

		if(date.Hour >= 20){
			date = new DateTime(calcDate.Year, calcDate.Month, calcDate.Day, 20, 0, 0);
			date = date.AddDays(1);
		}

		ES2.Save(date.Ticks, "notificationDate");
	}

	void OnReceivingLocalNotification( CrossPlatformNotification _notification )
	{
	}
}
