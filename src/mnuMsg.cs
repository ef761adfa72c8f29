/*
 * Runs one shared modal message box with four layouts: Busy with no buttons, Info with OK, Confirm
 * with Yes and No plus an optional close button, and YesNoCancel. Each layout returns at once
 * while the box is already visible, so a second message is dropped rather than queued. Show
 * records the topmost window and blocks the UI. Each layout then sets which buttons are visible,
 * fills the labels and stores its callbacks in static fields. A click hides the box first and then
 * runs the matching stored callback. Hide either drops the blocker just under the remembered
 * window or removes it.
 */
using System;
using PellaVex;
using UBExtensions;
using UnityEngine;

public class mnuMsg : CustomWindow
{
  public GameObject btnYes;

  public GameObject btnNo;

  public GameObject btnOK;

  public GameObject btnYNCYes;

  public GameObject btnYNCNo;

  public GameObject btnYNCCancel;

  public GameObject lblText;

  public GameObject lblTitle;

  public GameObject btnClose;

  private static OnMsgButtonClicked onYesClicked;

  private static OnMsgButtonClicked onNoClicked;

  private static OnMsgButtonClicked onOKClicked;

  private static OnMsgButtonClicked onCancelClicked;

  /// <summary>
  /// Stores a reference of the topmost window before the message window has been opened, 
  /// so we can always bring something back to the front.
  /// </summary>
  private static GameObject topmostWindow;

  public static mnuMsg me;

  // Use this for initialization
  private void Awake()
  {
    me = this;

    gameObject.SetActive(false);
  }


  /// <summary>
  /// All buttons are hidden, so only a call to Hide or the Escape key closes this box.
  /// </summary>
  public static void Busy(string title, string text, TextAlignment alignment = TextAlignment.Center, float duration = 0)
  {
    if (me.gameObject.activeSelf) return;

    Show();

    me.btnYes.SetActive(false);
    me.btnNo.SetActive(false);
    me.btnOK.SetActive(false);
    me.btnYNCYes.SetActive(false);
    me.btnYNCNo.SetActive(false);
    me.btnYNCCancel.SetActive(false);
    me.btnClose.SetActive(false);

    me.lblText.GetComponent<dfLabel>().Text = text;
    me.lblTitle.GetComponent<dfLabel>().Text = title;
  }


  public static void Info(string title, string text, string lblOK, OnMsgButtonClicked onOKClicked = null)
  {
    if (me.gameObject.activeSelf) return;

    Show();

    me.btnYes.SetActive(false);
    me.btnNo.SetActive(false);
    me.btnYNCYes.SetActive(false);
    me.btnYNCNo.SetActive(false);
    me.btnYNCCancel.SetActive(false);
    me.btnClose.SetActive(false);

    me.btnOK.SetActive(true);
    me.btnOK.GetComponentInChildren<dfLabel>().Text = lblOK;

    me.lblText.GetComponent<dfLabel>().Text = text;
    me.lblTitle.GetComponent<dfLabel>().Text = title;

    // Only the OK callback is replaced here; callbacks from earlier layouts remain stored, but
    // their buttons are hidden.
    mnuMsg.onOKClicked = onOKClicked;
  }


  public static void Confirm(string title, string text, string lblYes, OnMsgButtonClicked onYesClicked, string lblNo,
    OnMsgButtonClicked onNoClicked = null, bool allowClose = false)
  {
    if (me.gameObject.activeSelf) return;

    Show();

    me.btnOK.SetActive(false);
    me.btnYNCYes.SetActive(false);
    me.btnYNCNo.SetActive(false);
    me.btnYNCCancel.SetActive(false);
    // Clicking the close button hides the box and runs no callback, because it matches no branch
    // in OnButtonClick.
    me.btnClose.SetActive(allowClose);

    me.btnYes.SetActive(true);
    me.btnNo.SetActive(true);
    me.btnYes.GetComponentInChildren<dfLabel>().Text = lblYes;
    me.btnNo.GetComponentInChildren<dfLabel>().Text = lblNo;

    me.lblText.GetComponent<dfLabel>().Text = text;
    me.lblTitle.GetComponent<dfLabel>().Text = title;

    mnuMsg.onYesClicked = onYesClicked;
    mnuMsg.onNoClicked = onNoClicked;
  }


  public static void YesNoCancel(string title, string text, string lblYes, OnMsgButtonClicked onYesClicked, string lblNo,
    OnMsgButtonClicked onNoClicked, string lblCancel, OnMsgButtonClicked onCancelClicked = null)
  {
    if (me.gameObject.activeSelf) return;

    Show();

    me.btnOK.SetActive(false);
    me.btnYes.SetActive(false);
    me.btnNo.SetActive(false);
    me.btnClose.SetActive(false);

    me.btnYNCYes.SetActive(true);
    me.btnYNCNo.SetActive(true);
    me.btnYNCCancel.SetActive(true);
    me.btnYNCYes.GetComponentInChildren<dfLabel>().Text = lblYes;
    me.btnYNCNo.GetComponentInChildren<dfLabel>().Text = lblNo;
    me.btnYNCCancel.GetComponentInChildren<dfLabel>().Text = lblCancel;

    me.lblText.GetComponent<dfLabel>().Text = text;
    me.lblTitle.GetComponent<dfLabel>().Text = title;

    mnuMsg.onYesClicked = onYesClicked;
    mnuMsg.onNoClicked = onNoClicked;
    mnuMsg.onCancelClicked = onCancelClicked;
  }

  public static void Show()
  {
    // The topmost window is read before this box is activated and raised.
    topmostWindow = UIManager.GetTopmostActiveWindow();

    pnlBlocker.Block();

    me.gameObject.SetActive(true);
    me.GetComponent<dfPanel>().BringToFront();
  }

  public static void Hide()
  {
    if (topmostWindow != null)
    {
      dfPanel pnl = topmostWindow.GetComponent<dfPanel>();
      // The blocker goes one step below the remembered window, so that window is usable again
      // while everything under it stays blocked. For example, a window at ZOrder 12 puts the
      // blocker at 11.
      pnlBlocker.me.GetComponent<dfPanel>().ZOrder = pnl.ZOrder - 1;
    }
    else
    {
      pnlBlocker.Unblock();
    }

    me.gameObject.SetActive(false);
  }

  public void OnButtonClick(StandardButton sender)
  {
    // Hiding before the callback runs lets a callback open a new message, which would be refused
    // while this one is still active.
    Hide();

    if (btnYes.Equals(sender.gameObject) || btnYNCYes.Equals(sender.gameObject))
    {
      if (onYesClicked != null) onYesClicked();
    }
    else if (btnNo.Equals(sender.gameObject) || btnYNCNo.Equals(sender.gameObject))
    {
      if (onNoClicked != null) onNoClicked();
    }
    else if (btnOK.Equals(sender.gameObject))
    {
      if (onOKClicked != null) onOKClicked();
    }
    else if (btnYNCCancel.Equals(sender.gameObject))
    {
      if (onCancelClicked != null) onCancelClicked();
    }
  }

  /// <summary>
  /// Puts the selected font and its atlas on every label that has a dfLabel. If no font is
  /// selected, it returns without changing any label.
  /// </summary>
  public override void Translate()
  {
    foreach (GameObject o in labels)
    {
      if (UIManager.me.selectedFont == null) return;

      dfLabel l = o.GetComponent<dfLabel>();
      if (l != null)
      {
        l.Font = UIManager.me.selectedFont;
        l.Atlas = UIManager.me.selectedFont.Atlas;
      }
    }
  }

  public void Update()
  {
    // Escape closes the box without running any callback.
    if (Input.GetKeyUp(KeyCode.Escape) && pnlBlocker.me.GetComponent<dfPanel>().ZOrder < me.GetComponent<dfPanel>().ZOrder) Hide();
  }
}
