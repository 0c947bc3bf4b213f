// Stand-in for the native system dialog plug-in: prints the dialogs; no answer comes back.
using System;
using UnityEngine;

public static class Dialog
{
	public static void ShowTitleDialog(string title) => Print(title);

	internal static void Print(string text) => Player.Print("[dialog] " + text.Replace("\n", " / "));
}

public class DialogManager
{
	public static DialogManager Instance { get; } = new DialogManager();
	string[] labels = new string[0];

	public void SetLabel(string yes, string no, string cancel) => labels = new[] { yes, no, cancel };

	public void ShowSelectDialog(string title, string body, Action<bool> callback) => Dialog.Print(title + ": " + body + " [" + string.Join("/", labels) + "]");
}
