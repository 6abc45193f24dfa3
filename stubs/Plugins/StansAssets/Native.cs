// Stand-in for Stan's Assets Android Native's device parts: camera/gallery picker, local
// notifications and GCM push. They answer as a device without them: the picker returns no picture,
// push registration fails and no push message is held; local notifications are only kept in a list.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidImagePickResult
{
	public Texture2D Image { get; private set; }
	public bool IsSucceeded { get { return Image != null; } }

	public AndroidImagePickResult(Texture2D image)
	{
		Image = image;
	}
}

public class AndroidCamera : SA_Singleton<AndroidCamera>
{
	public event Action<AndroidImagePickResult> OnImagePicked;

	public void GetImageFromGallery()
	{
		Invoke("NothingPicked", 0f);
	}

	public void GetImageFromCamera()
	{
		Invoke("NothingPicked", 0f);
	}

	void NothingPicked()
	{
		if (OnImagePicked != null)
			OnImagePicked(new AndroidImagePickResult(null));
	}
}

public class AndroidNotificationBuilder
{
	public int Id { get; private set; }
	public string Title { get; private set; }
	public string Message { get; private set; }
	public int Time { get; private set; }

	public AndroidNotificationBuilder(int id, string title, string message, int time)
	{
		Id = id;
		Title = title;
		Message = message;
		Time = time;
	}
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	public readonly List<AndroidNotificationBuilder> Scheduled = new List<AndroidNotificationBuilder>();

	public void ScheduleLocalNotification(AndroidNotificationBuilder builder)
	{
		Scheduled.Add(builder);
	}

	public void CancelLocalNotification(int id, bool clearFromPrefs = true)
	{
		Scheduled.RemoveAll(n => n.Id == id);
	}
}

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
	public string registrationId { get; private set; }
	public string lastMessage { get; private set; }

	public void InitPushNotifications()
	{
	}

	public void RgisterDevice()
	{
		dispatchLater("cloud_message_service_registration_failed");
	}

	public void LoadLastMessage()
	{
	}
}
