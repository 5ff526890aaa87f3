/*
 * Keeps a stack of open BaseWindows. Push optionally hides the current top window and, when the
 * stack was empty, makes the main menu UI non-interactable. Pop removes the top window and reopens
 * the one beneath, or re-enables the main UI once the stack is empty. Push and Pop need Start to
 * have created the stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GUIWindowsController : MonoBehaviour
{
	[SerializeField] private UnityEvent onBackKeyPressed;

	private static GUIWindowsController instance = null;

	private Stack<BaseWindow> windows;

	public static bool isDisabledBackButton = false;

	/// <summary>
	/// Falls back to a scene search until Start assigns the instance.
	/// </summary>
	public static GUIWindowsController Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<GUIWindowsController> ();
			}

			return instance;
		}
	}

	private void Start ()
	{
		windows = new Stack<BaseWindow> ();
		instance = this;
	}

	public void Push (BaseWindow window, bool hidePrevious = true)
	{
		if (windows.Count > 0) {
			if (hidePrevious) {
				// The window is hidden rather than closed, so it stays on the stack to be reopened
				// by Pop.
				windows.Peek ().Hide ();
			}
		} else {
			H_Menu.singletone.UserMainUI.GetComponent<CanvasGroup> ().interactable = false;
		}
		windows.Push (window);
	}

	public void Pop ()
	{
		if (windows.Count > 0) {
			windows.Pop ();
			if (windows.Count > 0) {
				windows.Peek ().Open ();
			} else {
				H_Menu.singletone.UserMainUI.GetComponent<CanvasGroup> ().interactable = true;
			}
		}
	}

	public void CloseAndPop ()
	{
		// closes every open window, the top one first (each Close pops it)
		while (windows.Count > 0) {
			windows.Peek ().Close ();
		}
	}

	private void Update ()
	{
	}
}
