// Stand-ins for three small plug-ins: UniClipboard (keeps the text), GeneralShare (logs what it
// would share) and Assets.SimpleAndroidNotifications (logs the notifications it would set).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UniClipboard
{
    static string _text = "";
    public static void SetText(string text) => _text = text;
    public static string GetText() => _text;
}

public class GeneralShare
{
    public static readonly List<string> Shared = new List<string>();
    public void shareImageWithText(string subject, string text, Texture2D image)
    {
        Shared.Add(subject + ": " + text);
        Debug.Log($"Share: {subject} / {text} / {image}");
    }
}

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Message, Star }

    public static class NotificationManager
    {
        public static readonly List<string> Pending = new List<string>();
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            Pending.Add(title + ": " + message);
            Debug.Log($"Notification in {delay}: {title} / {message}");
            return Pending.Count;
        }
        public static void CancelAll() { Pending.Clear(); Debug.Log("Notifications cancelled"); }
    }
}
