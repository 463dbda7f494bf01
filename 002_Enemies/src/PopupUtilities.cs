/*
 * Opens popup windows from GameUI by type name and, for prompts that need an answer, stacks them
 * over the current window. Each wrapper calls OpenPopup and then sets a dismiss time or a confirm
 * callback on the window it returns.
 */
using UnityEngine;
using System;

public static class PopupUtilities
{
	public enum PopupType : byte
	{
		InformationPrompt = 0,
		ConfirmationPrompt = 1,
		YesNoPrompt = 2
	}
	
	// Opens a popup, stacking it over the active window
	public static UIPopupWindow OpenPopup(string popupText, PopupType popupType = PopupType.ConfirmationPrompt)
	{
		GameUI ui = GameUI.instance;
		// The window is looked up by the enum name, so YesNoPrompt opens the window named
		// YesNoPrompt.
		string popupName = popupType.ToString();
		
		// Start popup
		UIPopupWindow windowDst = ui.GetWindow(popupName) as UIPopupWindow;
		
		// Initiate popup stacking
		if(popupType != PopupType.InformationPrompt)
		{
			if(ui.activeWindow != null)
			{
				// Save IElement code
				string activeWindowName;
				activeWindowName = ui.activeWindow.ID;
				
				windowDst.RegisterParentWindow(activeWindowName);
				ui.HideWindow(activeWindowName);
			}
			
			ui.activeWindow = windowDst;
		}
		
		// Open and readjust screen position
		ui.OpenWindow(popupName);
		windowDst.transform.position = GameUI.instance.GetViewportPosition(windowDst.screenPosition, 2.5f);
		
		// Register text
		windowDst.RegisterString(popupText);
		
		return windowDst;
	}
	
	// Info Popup
	public static UIPopupWindow OpenInfoPrompt(string message, float expirationTime)
	{
		UIPopupWindow popup;
		popup = OpenPopup(message, PopupType.InformationPrompt);
		
		popup.dismissTime = expirationTime;
		
		return popup;
	}
	
	// YesNo Popup
	public static UIPopupWindow OpenYesNoPrompt(string message, Action OnConfirm)
	{
		UIPopupWindow popup;
		popup = OpenPopup(message, PopupType.YesNoPrompt);
		
		popup.RegisterForConfirm(OnConfirm);
		
		return popup;
	}
	
	// Universal Confirm Popup
	public static UIPopupWindow OpenConfirmationPrompt(string popupText, bool showOk) 
	{
		UIPopupWindow windowDst = OpenPopup ( popupText, PopupType.ConfirmationPrompt );
		
		return windowDst;
	}
}
