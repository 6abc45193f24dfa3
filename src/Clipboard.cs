/*
 * Creates one shared wrapper around an Android Java clipboard object on first access to Instance,
 * and forwards CopyText to that object's copy method.
 */
using UnityEngine;

public class Clipboard
{
    AndroidJavaObject myClipboard;

    private static Clipboard instance;

    public static Clipboard Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Clipboard();
                instance.myClipboard = new AndroidJavaObject("com.susun.nativeplugins.MyClipboard");
            }
            return instance;
        }
    }
   

    public void CopyText(string text)
    {
        myClipboard.Call("copy", text);
    }
}
