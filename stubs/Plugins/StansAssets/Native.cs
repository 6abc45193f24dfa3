// Stand-in for Stan's Assets Android Native's device parts: camera/gallery picker, local
// notifications and GCM push. The gallery and the camera give the image file that env
// CAPSA_PICTURE names (no picture without it); the rest answer as a device without them: push
// registration fails and no push message is held; local notifications are only kept in a list.
using System;
using System.Collections.Generic;
using System.IO;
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
		Invoke("Picked", 0f);
	}

	public void GetImageFromCamera()
	{
		Invoke("Picked", 0f);
	}

	void Picked()
	{
		string file = Environment.GetEnvironmentVariable("CAPSA_PICTURE");
		Texture2D image = null;
		if (!string.IsNullOrEmpty(file) && File.Exists(file))
		{
			image = new Texture2D(1, 1);
			image.LoadImage(File.ReadAllBytes(file));
		}
		if (OnImagePicked != null)
			OnImagePicked(new AndroidImagePickResult(image));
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
