/*
 * Moves files that appear in the app's persistent data folder into a fixed external screenshot
 * folder. TakeScreenshot makes sure a Screenshot subfolder exists, raises screenCaptured and
 * starts MoveScreenshotToStorage. That coroutine polls each frame until the persistent folder
 * holds a file or a time limit passes, then moves every top-level file out. Both move routines
 * clear screenCaptured and rescan the persistent folder into files. Start sets screenshotFolder,
 * so the moves rely on Start having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Screenshot : MonoBehaviour {

	public bool screenCaptured = false;
	public int screenshotNumber = 0;
	public List<string> files;
	public string screenshotFolder;



	void Start () {
	
		screenshotFolder = "/storage/sdcard0/Pictures/Screenshot";
	}
	
	public void TakeScreenshot()
	{
		string year = System.DateTime.Now.Year.ToString();
		string month = System.DateTime.Now.Month.ToString();
		string day = System.DateTime.Now.Day.ToString();
		string hour = System.DateTime.Now.Hour.ToString();
		string minutes = System.DateTime.Now.Minute.ToString();
		string seconds = System.DateTime.Now.Second.ToString();
		
		string timestamp = year + "-" + month + "-" + day + "-" + hour + "_" + minutes + "-" + seconds;

		string path = Application.persistentDataPath + "/Screenshot/";
		CheckFolder (path);

		screenCaptured = true;

		StartCoroutine (MoveScreenshotToStorage ());
	}

	void LookFileInsideFolder(string path)
	{
		CheckFolder (path);
		
		DirectoryInfo info = new DirectoryInfo(path);
		FileInfo[] fileInfo = info.GetFiles("*.*");
		
		if(fileInfo != null)
		{
			if(fileInfo.Length >= 1)
			{
				foreach (FileInfo file in fileInfo) {
					
					// Skips paths already listed, so repeated scans never add duplicates.
					if(!files.Contains(file.FullName))
						files.Add (file.FullName);
				}
			}
		}
	}

	public void MoveScreenshotToDocs()
	{
		DirectoryInfo info = new DirectoryInfo(Application.persistentDataPath);
		FileInfo[] fileInfo = info.GetFiles("*.*");
		

		int count = 0;

		CheckFolder (screenshotFolder + "/Test");

		foreach (FileInfo file in fileInfo) {

			// Every file moved in one call gets the same prefix, the current size of files. With 3
			// entries, a.png becomes Test/3a.png.
			string file2 = screenshotFolder + "/Test/" + files.Count.ToString() + file.Name;

			File.Move(file.FullName, file2);
			count++;

		}

		screenCaptured = false;

		LookFileInsideFolder (Application.persistentDataPath);
	}

	IEnumerator MoveScreenshotToStorage()
	{
		float delay = 0f;

		while (delay < 3f) {

			// Keeps waiting while the folder is empty. Delay grows twice per waiting frame, here
			// and after the yield, so the 2.5 limit comes after about 1.25 seconds. Past that
			// limit the move runs even on an empty folder.
			if(isFolderEmpty(Application.persistentDataPath) && delay < 2.5f)
			{
				delay += Time.deltaTime;
			}
			else
			{
				CheckFolder (screenshotFolder);

				DirectoryInfo info = new DirectoryInfo(Application.persistentDataPath);
				FileInfo[] fileInfo = info.GetFiles("*.*");

				int count = 0;
				
				foreach (FileInfo file in fileInfo) {
					
					string filepath2 = screenshotFolder + "/";
					string file2 = filepath2 + file.Name;
					
					File.Move(file.FullName, file2);
					count++;
					
				}
				
				screenCaptured = false;

				LookFileInsideFolder (Application.persistentDataPath);

				break;

			}

			yield return null;
			delay += Time.deltaTime;
		}

		yield return null;
	}

	bool isFolderEmpty(string path)
	{
		// Counts only files, not subfolders, so the Screenshot subfolder made by TakeScreenshot
		// doesn't make the folder non-empty.
		string[] files = Directory.GetFiles(path);

		if(files != null)
		{
			if(files.Length < 1)
			{
				return true;
			}
		}return false;
	}

	void CheckFolder(string path)
	{
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
	}
}
