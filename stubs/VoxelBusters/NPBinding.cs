// Stand-in for VoxelBusters Cross Platform Native Plugins' NPBinding, settings, UI dialogs, store link and GameObject extension (not VoxelBusters).
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class NPBinding
{
	public static readonly VoxelBusters.NativePlugins.UI UI = new VoxelBusters.NativePlugins.UI();
	public static readonly GameServices GameServices = new GameServices();
	public static readonly NotificationService NotificationService = new NotificationService();
	public static readonly Sharing Sharing = new Sharing();
	public static readonly Utility Utility = new Utility();

	static NPBinding()
	{
		// A reset engine is a fresh app run: no dialog open, signed out, nothing kept from the old run.
		FrameQueue.EngineReset += () =>
		{
			UI.openDialogs.Clear();
			GameServices.Reset();
			NotificationService.ScheduledNotifications.Clear();
			Sharing.Shared.Clear();
		};
	}

	/// <summary>Stand-in control (not VoxelBusters): the title of the dialog on top, or null when none is open.</summary>
	public static string OpenDialogTitle
	{
		get { FrameQueue.CheckReset(); return UI.openDialogs.Count > 0 ? UI.openDialogs[UI.openDialogs.Count - 1].title : null; }
	}

	/// <summary>Stand-in control (not VoxelBusters): the button titles of the dialog on top, or null.</summary>
	public static string[] OpenDialogButtons
	{
		get { FrameQueue.CheckReset(); return UI.openDialogs.Count > 0 ? UI.openDialogs[UI.openDialogs.Count - 1].buttons : null; }
	}

	/// <summary>Stand-in control (not VoxelBusters): the player presses the button with this title on the dialog on top,
	/// which closes it and calls the game's callback. False when no open dialog has that button.</summary>
	public static bool AnswerDialog(string button)
	{
		FrameQueue.CheckReset();
		return UI.Answer(button);
	}
}

namespace VoxelBusters.NativePlugins
{
	public static class NPSettings
	{
		public static readonly ApplicationSettings Application = new ApplicationSettings();
	}

	public class ApplicationSettings
	{
		/// <summary>The game's store id (its Android package name), as set in the plugin's settings.</summary>
		public string StoreIdentifier = "";
	}

	public class UI
	{
		public delegate void AlertDialogCompletion(string _buttonPressed);

		internal class Dialog
		{
			internal string title;
			internal string[] buttons;
			internal AlertDialogCompletion onCompletion;
		}

		internal readonly List<Dialog> openDialogs = new List<Dialog>();

		public void ShowAlertDialogWithSingleButton(string _title, string _message, string _button, AlertDialogCompletion _onCompletion)
		{
			ShowAlertDialogWithMultipleButtons(_title, _message, new[] { _button }, _onCompletion);
		}

		/// <summary>Opens a native dialog; it stays open until the player answers (NPBinding.AnswerDialog).</summary>
		public void ShowAlertDialogWithMultipleButtons(string _title, string _message, string[] _buttonsList, AlertDialogCompletion _onCompletion)
		{
			FrameQueue.CheckReset();
			openDialogs.Add(new Dialog { title = _title, buttons = _buttonsList, onCompletion = _onCompletion });
			Debug.Log("[Dialog] " + _title + " | " + _message + " | [" + string.Join("] [", _buttonsList) + "]");
		}

		internal bool Answer(string button)
		{
			if (openDialogs.Count == 0) return false;
			Dialog d = openDialogs[openDialogs.Count - 1];
			if (Array.IndexOf(d.buttons, button) < 0) return false;
			openDialogs.RemoveAt(openDialogs.Count - 1);
			if (d.onCompletion != null) d.onCompletion(button);
			return true;
		}

		/// <summary>Only places iPad popovers; nothing to do on a phone.</summary>
		public void SetPopoverPointAtLastTouchPosition()
		{
		}
	}

	public class Utility
	{
		public void OpenStoreLink(string _applicationID)
		{
			UnityEngine.Application.OpenURL("https://play.google.com/store/apps/details?id=" + _applicationID);
		}
	}
}

namespace VoxelBusters.Utility
{
	public static class GameObjectExtensions
	{
		public static T AddComponentIfNotFound<T>(this GameObject _gameObject) where T : Component
		{
			T component = _gameObject.GetComponent<T>();
			if (component == null) component = _gameObject.AddComponent<T>();
			return component;
		}
	}
}
