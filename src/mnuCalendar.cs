/*
 * Runs a date-picker window whose day, month and year plus and minus buttons repeat while held.
 * Show sets the simulation to realtime, blocks other input, copies the simulated date into
 * calDate, clears all press states and starts polling DoUpdateClick every 0.1 s. Presses and
 * releases only set a per-button count and timestamp, and the polling tick does the stepping,
 * keeps the year in range and refreshes the labels. Hide stops the polling and writes calDate back
 * to SolarManager.simDate. The static entry points go through me, so Awake must have run first.
 */
using System;
using UnityEngine;

public class mnuCalendar : CustomWindow
{
    public GameObject btnDayAdd;
    public dfLabel lblDay;
    public GameObject btnDaySub;
    public GameObject btnMonthAdd;
    public dfLabel lblMonth;
    public GameObject btnMonthSub;
    public GameObject btnYearAdd;
    public dfLabel lblYear;
    public GameObject btnYearSub;
    public GameObject btnClose;
    public GameObject btnApply;
    /// <summary>
    /// Each counter is -1 while its button is up and 1 from the moment it is pressed. Every step
    /// adds one, and the count chooses how long the next repeat waits.
    /// </summary>
    static public int btnDayAddCount = 0;
    static public int btnMonthAddCount = 0;
    static public int btnYearAddCount = 0;
    static public int btnDaySubCount = 0;
    static public int btnMonthSubCount = 0;
    static public int btnYearSubCount = 0;
    /// <summary>
    /// These hold the time of the press, or of the last step, for each button, and DoUpdateClick
    /// measures the wait from it.
    /// </summary>
    static public DateTime btnDayAddTime;
    static public DateTime btnMonthAddTime;
    static public DateTime btnYearAddTime;
    static public DateTime btnDaySubTime;
    static public DateTime btnMonthSubTime;
    static public DateTime btnYearSubTime;
    /// <summary>
    /// This is the working date the buttons edit, and it only reaches SolarManager.simDate when
    /// Hide runs.
    /// </summary>
    public DateTime calDate;
    /// <summary>
    /// This single instance is used by the static Show, Hide and UpdateDate, and it is null until
    /// Awake sets it.
    /// </summary>
    static public mnuCalendar me;

    public void Awake()
    {
        me = this;
        // The window starts hidden, and Show activates it again.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshing the labels makes the month name be looked up in Language again.
    /// </summary>
    public override void OnTranslate()
    {
        UpdateDate();
    }

    static public void Show()
    {
        SolarManager.simSpeed = SimSpeed.Realtime;
        // This is paired with Unblock in Hide.
        pnlBlocker.Block();
        me.gameObject.SetActive(true);
        // Editing starts from the current simulated date.
        me.calDate = SolarManager.simDate;
        // Clearing any press state left from an earlier opening means no button keeps stepping
        // until it is pressed again.
        btnDayAddCount = -1;
        btnMonthAddCount = -1;
        btnYearAddCount = -1;
        btnDaySubCount = -1;
        btnMonthSubCount = -1;
        btnYearSubCount = -1;
        // This polls held buttons every 0.1 s with no initial delay, and CancelInvoke in Hide
        // stops it. The method is named by string, so renaming DoUpdateClick breaks the repeat.
        me.InvokeRepeating("DoUpdateClick", 0, 0.1f);
        UpdateDate();
    }

    static public void Hide()
    {
        // Stops the DoUpdateClick polling before the window goes away.
        me.CancelInvoke();
        me.gameObject.SetActive(false);
        pnlBlocker.Unblock();
        // Commits the edited date, then refreshes the speed menu's date and text so they show it.
        SolarManager.simDate = me.calDate;
        mnuSpeed.UpdateDate();
        mnuSpeed.UpdateText();
        NativeAds.ShowInterstitialAtInterval(null);
    }

    public void OnButtonClick(StandardButton sender)
    {
        // Close and Apply both go through Hide, which commits calDate in either case.
        if (btnClose.Equals(sender.gameObject))
        {
            Hide();
        }
        else if (btnApply.Equals(sender.gameObject))
        {
            Hide();
        }
    }

    /// <summary>
    /// Runs every 0.1 s while the window is open, and each button whose count is above zero steps
    /// once on its first tick, then waits for a gap that shrinks as the count grows. Trace for a
    /// held add button: tick 1 adds a unit and the count goes to 2, and later steps need 0.25 s
    /// since the last one until the count reaches 4, then 0.125 s. Subtract buttons use twice those
    /// gaps. Checks only happen on ticks, so real gaps round up to the next 0.1 s.
    /// </summary>
    public void DoUpdateClick()
    {
        if (btnDayAddCount > 0)
        {
            Boolean upd = false;
            Double sc = DateTime.Now.Subtract(btnDayAddTime).TotalSeconds;
            // Count 1 means the press has not stepped yet, so it steps now without waiting.
            if (btnDayAddCount == 1)
            {
                upd = true;
            }
            else
            {
                if (btnDayAddCount < 2)
                {
                    upd = (sc >= 0.5);
                }
                else
                {
                    if (btnDayAddCount < 4)
                    {
                        upd = (sc >= 0.25);
                    }
                    else
                    {
                        upd = (sc >= 0.125);
                    }
                }
            }
            if (upd)
            {
                // Restarting the timer at each step measures the gap from the last step, not from
                // the press.
                btnDayAddTime = DateTime.Now;
                // AddDays rolls over month and year ends, for example 31 Jan plus one day is 1
                // Feb.
                calDate = calDate.AddDays(1);
                btnDayAddCount++;
            }
        }
        if (btnDaySubCount > 0)
        {
            Boolean upd = false;
            Double sc = DateTime.Now.Subtract(btnDaySubTime).TotalSeconds;
            if (btnDaySubCount == 1)
            {
                upd = true;
            }
            else
            {
                if (btnDaySubCount < 2)
                {
                    upd = (sc >= 1.0);
                }
                else
                {
                    if (btnDaySubCount < 4)
                    {
                        upd = (sc >= 0.5);
                    }
                    else
                    {
                        upd = (sc >= 0.25);
                    }
                }
            }
            if (upd)
            {
                btnDaySubTime = DateTime.Now;
                calDate = calDate.AddDays(-1);
                btnDaySubCount++;
            }
        }
        if (btnDayAddCount > 0)
        {
            Boolean upd = false;
            Double sc = DateTime.Now.Subtract(btnDayAddTime).TotalSeconds;
            if (btnDayAddCount == 1)
            {
                upd = true;
            }
            else
            {
                if (btnDayAddCount < 2)
                {
                    upd = (sc >= 0.5);
                }
                else
                {
                    if (btnDayAddCount < 4)
                    {
                        upd = (sc >= 0.25);
                    }
                    else
                    {
                        upd = (sc >= 0.125);
                    }
                }
            }
            if (upd)
            {
                btnDayAddTime = DateTime.Now;
                calDate = calDate.AddDays(1);
                btnDayAddCount++;
            }
        }
        if (btnDaySubCount > 0)
        {
            Boolean upd = false;
            Double sc = DateTime.Now.Subtract(btnDaySubTime).TotalSeconds;
            if (btnDaySubCount == 1)
            {
                upd = true;
            }
            else
            {
                if (btnDaySubCount < 2)
                {
                    upd = (sc >= 1.0);
                }
                else
                {
                    if (btnDaySubCount < 4)
                    {
                        upd = (sc >= 0.5);
                    }
                    else
                    {
                        upd = (sc >= 0.25);
                    }
                }
            }
            if (upd)
            {
                btnDaySubTime = DateTime.Now;
                calDate = calDate.AddDays(-1);
                btnDaySubCount++;
            }
        }
        if (btnMonthAddCount > 0)
        {
            Boolean upd = false;
            Double sc = DateTime.Now.Subtract(btnMonthAddTime).TotalSeconds;
            if (btnMonthAddCount == 1)
            {
                upd = true;
            }
            else
            {
                if (btnMonthAddCount < 2)
                {
                    upd = (sc >= 0.5);
                }
                else
                {
                    if (btnMonthAddCount < 4)
                    {
                        upd = (sc >= 0.25);
                    }
                    else
                    {
                        upd = (sc >= 0.125);
                    }
                }
            }
            if (upd)
            {
                btnMonthAddTime = DateTime.Now;
                // AddMonths keeps the day when the new month has it and otherwise clips to that
                // month's last day, for example 31 Jan plus one month is 28 or 29 Feb.
                calDate = calDate.AddMonths(1);
                btnMonthAddCount++;
            }
        }
        if (btnMonthSubCount > 0)
        {
            Boolean upd = false;
            Double sc = DateTime.Now.Subtract(btnMonthSubTime).TotalSeconds;
            if (btnMonthSubCount == 1)
            {
                upd = true;
            }
            else
            {
                if (btnMonthSubCount < 2)
                {
                    upd = (sc >= 1.0);
                }
                else
                {
                    if (btnMonthSubCount < 4)
                    {
                        upd = (sc >= 0.5);
                    }
                    else
                    {
                        upd = (sc >= 0.25);
                    }
                }
            }
            if (upd)
            {
                btnMonthSubTime = DateTime.Now;
                calDate = calDate.AddMonths(-1);
                btnMonthSubCount++;
            }
        }
        if (btnYearAddCount > 0)
        {
            Boolean upd = false;
            Double sc = DateTime.Now.Subtract(btnYearAddTime).TotalSeconds;
            if (btnYearAddCount == 1)
            {
                upd = true;
            }
            else
            {
                if (btnYearAddCount < 2)
                {
                    upd = (sc >= 0.5);
                }
                else
                {
                    if (btnYearAddCount < 4)
                    {
                        upd = (sc >= 0.25);
                    }
                    else
                    {
                        upd = (sc >= 0.125);
                    }
                }
            }
            if (upd)
            {
                btnYearAddTime = DateTime.Now;
                // AddYears turns 29 Feb into 28 Feb when the target year is not a leap year.
                calDate = calDate.AddYears(1);
                btnYearAddCount++;
            }
        }
        if (btnYearSubCount > 0)
        {
            Boolean upd = false;
            Double sc = DateTime.Now.Subtract(btnYearSubTime).TotalSeconds;
            if (btnYearSubCount == 1)
            {
                upd = true;
            }
            else
            {
                if (btnYearSubCount < 2)
                {
                    upd = (sc >= 1.0);
                }
                else
                {
                    if (btnYearSubCount < 4)
                    {
                        upd = (sc >= 0.5);
                    }
                    else
                    {
                        upd = (sc >= 0.25);
                    }
                }
            }
            if (upd)
            {
                btnYearSubTime = DateTime.Now;
                calDate = calDate.AddYears(-1);
                btnYearSubCount++;
            }
        }
        // Keeps the date within 1950 to 2049. A year before 1950 is set to 1 Jan 2050, which the
        // next check turns into 31 Dec 2049, so stepping below the range lands at its end.
        if (calDate.Year < 1950)
        {
            calDate = new DateTime(2050, 1, 1);
        }
        // Any year after 2049 is held at 31 Dec 2049.
        if (calDate.Year > 2049)
        {
            calDate = new DateTime(2049, 12, 31);
        }
        // The labels refresh on every tick, even when nothing stepped.
        UpdateDate();
    }

    /// <summary>
    /// Writes the year, the localized month name and the day from me.calDate, and it is called from
    /// Show, on every polling tick and from OnTranslate.
    /// </summary>
    static public void UpdateDate()
    {
        me.lblYear.Text = me.calDate.Year.ToString();
        // The lookup key is the English month name in lower case, whatever the device's culture.
        me.lblMonth.Text = Language.Get(me.calDate.ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture).ToLower());
        me.lblDay.Text = me.calDate.Day.ToString();
    }

    public void OnButtonPressed(PressButton sender)
    {
        // Click feedback from UIManager plays for every press, even one matching no button.
        UIManager.DoButtonClick();
        // Only the matching button's state is set, so buttons held together repeat independently,
        // each on its own count and timer.
        if (btnDayAdd.Equals(sender.gameObject))
        {
            // Count 1 with a fresh time makes the next tick step once straight away.
            btnDayAddCount = 1;
            btnDayAddTime = DateTime.Now;
        }
        else if (btnDaySub.Equals(sender.gameObject))
        {
            btnDaySubCount = 1;
            btnDaySubTime = DateTime.Now;
        }
        else if (btnMonthAdd.Equals(sender.gameObject))
        {
            btnMonthAddCount = 1;
            btnMonthAddTime = DateTime.Now;
        }
        else if (btnMonthSub.Equals(sender.gameObject))
        {
            btnMonthSubCount = 1;
            btnMonthSubTime = DateTime.Now;
        }
        else if (btnYearAdd.Equals(sender.gameObject))
        {
            btnYearAddCount = 1;
            btnYearAddTime = DateTime.Now;
        }
        else if (btnYearSub.Equals(sender.gameObject))
        {
            btnYearSubCount = 1;
            btnYearSubTime = DateTime.Now;
        }
    }

    public void OnButtonReleased(PressButton sender)
    {
        // Setting -1 stops the repeat from the next tick on, and a release that matches no button
        // changes nothing.
        if (btnDayAdd.Equals(sender.gameObject))
        {
            btnDayAddCount = -1;
        }
        else if (btnDaySub.Equals(sender.gameObject))
        {
            btnDaySubCount = -1;
        }
        else if (btnMonthAdd.Equals(sender.gameObject))
        {
            btnMonthAddCount = -1;
        }
        else if (btnMonthSub.Equals(sender.gameObject))
        {
            btnMonthSubCount = -1;
        }
        else if (btnYearAdd.Equals(sender.gameObject))
        {
            btnYearAddCount = -1;
        }
        else if (btnYearSub.Equals(sender.gameObject))
        {
            btnYearSubCount = -1;
        }
    }
}
