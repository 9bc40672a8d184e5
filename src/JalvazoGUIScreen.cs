/*
 * Runs one menu screen made of a grid of buttons, and its slide transitions. Start, or the first
 * Animate, widens the layout from a 1024-wide reference and records home positions. A switch runs
 * on the leaving screen: Animate slides its side items out with AnimateHor, and
 * FinishedHorAnimation moves the screen vertically, activates and sets up the target and calls the
 * target's Animate. The target then moves in vertically and slides its items home, while the
 * leaving screen deactivates itself in FinishedVerticalAnimation. Action moves a wrapping cursor
 * over the rows, skipping empty cells and repeated cells of one button, and SetOverToCursor shows
 * it.
 */
using System;
using System.Collections;
using UnityEngine;

public class JalvazoGUIScreen : MonoBehaviour
{
    public JalvazoGUI jalvazoGui;
    /// <summary>
    /// Grid indexed as rows[cursorY].buttons[cursorX]. Left and right wrapping use the width of
    /// rows[0], so every row must have at least that many cells. A null cell is a gap the cursor
    /// skips, and one button placed in several cells spans them.
    /// </summary>
    public JalvazoGUIScreen.JalvazoGUIRow[] rows;
    public UIButton backButton;
    private int cursorX;
    private int cursorY;
    /// <summary>
    /// Cursor position restored by SetActive each time the screen's buttons are switched on or off.
    /// </summary>
    public int defaultCursorX;
    public int defaultCursorY;
    /// <summary>
    /// Items shifted toward the screen edges on wide displays. leftAligned and rightAligned also
    /// slide 512 units out and back during transitions, while leftAlignedNoAnimation items are only
    /// shifted.
    /// </summary>
    public Transform[] leftAligned;
    public Transform[] rightAligned;
    public Transform[] leftAlignedNoAnimation;
    /// <summary>
    /// Local positions of leftAligned and rightAligned after the width shift, matched by index to
    /// those arrays. Animate resets the items to them before each entrance.
    /// </summary>
    private Vector3[] leftHomePositions;
    private Vector3[] rightHomePositions;
    /// <summary>
    /// Guards the one-time width shift, which both Start and Animate perform; running it twice
    /// would shift the items twice.
    /// </summary>
    private bool homePositionsSet;
    /// <summary>
    /// True on the screen being entered and false on the one being left; AnimateVert uses it to
    /// pick the vertical direction.
    /// </summary>
    private bool switchingToThis;
    /// <summary>
    /// With 1 the entering screen starts 768 units above and the leaving one moves down, and 2
    /// mirrors this. Any other value leaves the entering screen without a vertical offset.
    /// </summary>
    private int enterFromTop;
    /// <summary>
    /// Screen to open after this one leaves. It is null on the entering screen, which makes
    /// AnimateHor slide items back in instead of out.
    /// </summary>
    private JalvazoGUIScreen switchTo;

    private void Start()
    {
        if (!this.homePositionsSet)
        {
            this.homePositionsSet = true;
            // Width of the display when its height is scaled to 768. Example: 1920x1080 gives
            // 1920/1080*768 = 1365.3, rounded to 1365, so edge items move (1365-1024)/2 = 170
            // units outward; integer division drops the half. A 4:3 display gives 1024 and no
            // shift, and a narrower one gives a negative shift that moves items inward.
            int screenWidth = Mathf.RoundToInt((float) Screen.width / Screen.height * 768f);
            for (int i = 0; i < this.leftAligned.Length; i++)
            {
                this.leftAligned[i].Translate(-((screenWidth - 1024) / 2), 0f, 0f);
            }
            for (int j = 0; j < this.rightAligned.Length; j++)
            {
                this.rightAligned[j].Translate((screenWidth - 1024) / 2, 0f, 0f);
            }
            for (int n = 0; n < this.leftAlignedNoAnimation.Length; n++)
            {
                if (this.leftAlignedNoAnimation[n])
                {
                    this.leftAlignedNoAnimation[n].Translate(-((screenWidth - 1024) / 2), 0f, 0f);
                }
            }
            // Home positions are read after the shift, so later resets keep the widened layout.
            this.leftHomePositions = new Vector3[this.leftAligned.Length];
            this.rightHomePositions = new Vector3[this.rightAligned.Length];
            for (int k = 0; k < this.leftAligned.Length; k++)
            {
                this.leftHomePositions[k] = this.leftAligned[k].localPosition;
            }
            for (int m = 0; m < this.rightAligned.Length; m++)
            {
                this.rightHomePositions[m] = this.rightAligned[m].localPosition;
            }
        }
    }

    public void Animate(int _enterFromTop, bool _switchingToThis, JalvazoGUIScreen _switchTo)
    {
        // Animate can run before Start on a screen that was just activated, so the same one-time
        // setup runs here. This copy also skips destroyed entries.
        if (!this.homePositionsSet)
        {
            this.homePositionsSet = true;
            int screenWidth = Mathf.RoundToInt((float) Screen.width / Screen.height * 768f);
            for (int i = 0; i < this.leftAligned.Length; i++)
            {
                if (this.leftAligned[i])
                {
                    this.leftAligned[i].Translate(-((screenWidth - 1024) / 2), 0f, 0f);
                }
            }
            for (int j = 0; j < this.rightAligned.Length; j++)
            {
                if (this.rightAligned[j])
                {
                    this.rightAligned[j].Translate((screenWidth - 1024) / 2, 0f, 0f);
                }
            }
            for (int k = 0; k < this.leftAlignedNoAnimation.Length; k++)
            {
                if (this.leftAlignedNoAnimation[k])
                {
                    this.leftAlignedNoAnimation[k].Translate(-((screenWidth - 1024) / 2), 0f, 0f);
                }
            }
            this.leftHomePositions = new Vector3[this.leftAligned.Length];
            this.rightHomePositions = new Vector3[this.rightAligned.Length];
            for (int m = 0; m < this.leftAligned.Length; m++)
            {
                if (this.leftAligned[m])
                {
                    this.leftHomePositions[m] = this.leftAligned[m].localPosition;
                }
            }
            for (int n = 0; n < this.rightAligned.Length; n++)
            {
                if (this.rightAligned[n])
                {
                    this.rightHomePositions[n] = this.rightAligned[n].localPosition;
                }
            }
        }
        this.switchTo = null;
        this.switchTo = _switchTo;
        this.enterFromTop = _enterFromTop;
        this.switchingToThis = _switchingToThis;
        if (this.switchingToThis)
        {
            // Entrance setup: the screen root goes to the origin, and side items are placed 512
            // units beyond their homes so AnimateHor can slide them back. The root is then raised
            // or lowered by a full 768-unit screen height for AnimateVert to bring in.
            base.transform.localPosition = Vector3.zero;
            for (int k = 0; k < this.leftAligned.Length; k++)
            {
                if (this.leftAligned[k])
                {
                    this.leftAligned[k].localPosition = this.leftHomePositions[k];
                    this.leftAligned[k].Translate(Vector3.left * 512f);
                }
            }
            for (int m = 0; m < this.rightAligned.Length; m++)
            {
                if (this.rightAligned[m])
                {
                    this.rightAligned[m].localPosition = this.rightHomePositions[m];
                    this.rightAligned[m].Translate(Vector3.right * 512f);
                }
            }
            if (this.enterFromTop == 1)
            {
                base.transform.Translate(Vector3.up * 768f);
            }
            else if (this.enterFromTop == 2)
            {
                base.transform.Translate(Vector3.down * 768f);
            }
        }
        // The entering screen moves vertically first; the leaving one slides its side items out
        // first.
        if (this.switchingToThis)
        {
            this.AnimateVert();
        }
        else
        {
            this.AnimateHor();
        }
    }

    public void AnimateHor()
    {
        Hashtable hashtable = new Hashtable();
        // The sign flips on switchTo. A leaving screen moves its left items 512 to the left, and
        // an entering one moves them 512 to the right, back onto the homes Animate offset them
        // from.
        hashtable.Add("amount", (Vector3.left * 512f) * ((this.switchTo != null) ? 1 : -1));
        hashtable.Add("time", 0.3f);
        hashtable.Add("easetype", iTween.EaseType.easeInQuad);
        foreach (Transform leftTransform in this.leftAligned)
        {
            if (leftTransform)
            {
                iTween.MoveBy(leftTransform.gameObject, hashtable);
            }
        }
        hashtable.Clear();
        hashtable.Add("amount", (Vector3.right * 512f) * ((this.switchTo != null) ? 1 : -1));
        hashtable.Add("time", 0.3f);
        hashtable.Add("easetype", iTween.EaseType.easeInQuad);
        foreach (Transform rightTransform in this.rightAligned)
        {
            if (rightTransform)
            {
                iTween.MoveBy(rightTransform.gameObject, hashtable);
            }
        }
        // A zero-distance move on the parent serves only as a 0.31-second timer, slightly longer
        // than the 0.3-second slides, so FinishedHorAnimation on this object runs after the slides
        // end.
        hashtable.Clear();
        hashtable.Add("amount", Vector3.zero);
        hashtable.Add("time", 0.31f);
        hashtable.Add("oncompletetarget", base.gameObject);
        hashtable.Add("oncomplete", "FinishedHorAnimation");
        iTween.MoveBy(base.transform.parent.gameObject, hashtable);
    }

    public void AnimateVert()
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("time", 0.3f);
        hashtable.Add("easetype", iTween.EaseType.easeOutQuad);
        hashtable.Add("oncompletetarget", base.gameObject);
        hashtable.Add("oncomplete", "FinishedVerticalAnimation");
        // A leaving screen moves down 768 with enterFromTop 1 and up 768 otherwise. An entering
        // screen moves down from +768 to 0 with 1 and up from -768 to 0 with 2, so the two screens
        // travel in the same direction.
        if (!this.switchingToThis)
        {
            hashtable.Add("amount", (Vector3.up * 768f) * ((this.enterFromTop == 1) ? -1 : 1));
        }
        else
        {
            hashtable.Add("amount", (Vector3.down * 768f) * ((this.enterFromTop == 1) ? 1 : -1));
        }
        iTween.MoveBy(base.gameObject, hashtable);
    }

    public void FinishedHorAnimation()
    {
        // Leaving screen: it starts its own vertical exit, activates the target (SetActive also
        // resets the target's cursor to its defaults) and runs whichever setup component the
        // target carries. It then hands over with switchingToThis inverted and no further target.
        if (this.switchTo != null)
        {
            this.AnimateVert();
            this.switchTo.gameObject.SetActiveRecursively(true);
            this.switchTo.SetActive(true);
            if (this.switchTo.GetComponent<LevelInfoGUI>())
            {
                this.switchTo.GetComponent<LevelInfoGUI>().Initialize(this.jalvazoGui.selectedLevel);
            }
            if (this.switchTo.GetComponent<StatisticsScreen>())
            {
                this.switchTo.GetComponent<StatisticsScreen>().Initialize();
            }
            if (this.switchTo.GetComponent<NewOptionsMenu>())
            {
                this.switchTo.GetComponent<NewOptionsMenu>().Initialize();
            }
            if (this.switchTo.GetComponent<CreditsScreen>())
            {
                this.switchTo.GetComponent<CreditsScreen>().Initialize();
            }
            if (this.switchTo.GetComponent<CrossPromotionScreen>())
            {
                this.switchTo.GetComponent<CrossPromotionScreen>().Initialize();
            }
            if (this.switchTo.GetComponent<CustomizeControlsGUI>())
            {
                this.switchTo.GetComponent<CustomizeControlsGUI>().Initialize();
            }
            this.switchTo.Animate(this.enterFromTop, !this.switchingToThis, null);
        }
        else
        {
            // Entering screen, with its items home: it reports completion and places the
            // highlight. If the default cursor sits on an empty cell, DOWN steps are taken until a
            // button is reached, which needs a button somewhere in that column.
            this.jalvazoGui.DoneAnimating();
            if ((this.rows.Length > 0) && (this.rows[this.cursorY].buttons[this.cursorX] == null))
            {
                while (this.rows[this.cursorY].buttons[this.cursorX] == null)
                {
                    this.Action(JalvazoGUI.JalvazoGUIAction.DOWN);
                }
            }
            else
            {
                this.SetOverToCursor();
            }
        }
    }

    public void FinishedVerticalAnimation()
    {
        // The leaving screen deactivates itself once it is off-screen; the entering screen goes on
        // to slide its side items in.
        if (this.switchTo != null)
        {
            if (base.GetComponent<LevelInfoGUI>())
            {
                base.GetComponent<LevelInfoGUI>().CleanUp();
            }
            base.gameObject.SetActiveRecursively(false);
        }
        else
        {
            this.AnimateHor();
        }
    }

    /// <summary>
    /// Moves the cursor one cell with wrap-around, or fires a button. A move repeats the same
    /// action through null cells and through further cells of the button just left, so each move
    /// lands on a different button where the line has one.
    /// </summary>
    public void Action(JalvazoGUI.JalvazoGUIAction actionToTake)
    {
        int oldCursorX = this.cursorX;
        int oldCursorY = this.cursorY;
        Screen.showCursor = false;
        if (actionToTake == JalvazoGUI.JalvazoGUIAction.LEFT)
        {
            // Left from column 0 wraps to the last column of rows[0]; with 4 cells, 0 becomes 3.
            if (this.cursorX == 0)
            {
                this.cursorX = this.rows[0].buttons.Length - 1;
            }
            else
            {
                this.cursorX--;
            }
        }
        if (actionToTake == JalvazoGUI.JalvazoGUIAction.RIGHT)
        {
            if (this.cursorX == (this.rows[0].buttons.Length - 1))
            {
                this.cursorX = 0;
            }
            else
            {
                this.cursorX++;
            }
        }
        if (actionToTake == JalvazoGUI.JalvazoGUIAction.UP)
        {
            if (this.cursorY == 0)
            {
                this.cursorY = this.rows.Length - 1;
            }
            else
            {
                this.cursorY--;
            }
        }
        if (actionToTake == JalvazoGUI.JalvazoGUIAction.DOWN)
        {
            if (this.cursorY == (this.rows.Length - 1))
            {
                this.cursorY = 0;
            }
            else
            {
                this.cursorY++;
            }
        }
        if (actionToTake == JalvazoGUI.JalvazoGUIAction.PRESS)
        {
            // PRESS calls the button's named method on its target script through
            // MonoBehaviour.Invoke with no delay; the cursor does not move.
            this.rows[this.cursorY].buttons[this.cursorX].scriptWithMethodToInvoke.Invoke(this.rows[this.cursorY].buttons[this.cursorX].methodToInvoke, 0f);
        }
        else
        {
            // BACK leaves the cursor where it is, so it reaches the highlight refresh below.
            if ((actionToTake == JalvazoGUI.JalvazoGUIAction.BACK) && this.backButton)
            {
                this.backButton.scriptWithMethodToInvoke.Invoke(this.backButton.methodToInvoke, 0f);
            }
            if (this.rows[this.cursorY].buttons[this.cursorX] == null)
            {
                this.Action(actionToTake);
            }
            else if (object.ReferenceEquals(this.rows[this.cursorY].buttons[this.cursorX], this.rows[oldCursorY].buttons[oldCursorX]) && ((this.cursorX != oldCursorX) || (this.cursorY != oldCursorY)))
            {
                if (!this.IsInfiniteLoop(actionToTake))
                {
                    this.Action(actionToTake);
                }
            }
            else
            {
                this.SetOverToCursor();
            }
        }
    }

    /// <summary>
    /// Reports whether the line being crossed holds at most one distinct button: the cursor's
    /// column for UP/DOWN, its row for LEFT/RIGHT. It returns false at the first pair of non-null
    /// cells that hold different buttons; otherwise repeating the move could never reach another
    /// button.
    /// </summary>
    private bool IsInfiniteLoop(JalvazoGUI.JalvazoGUIAction actionToTake)
    {
        if ((actionToTake == JalvazoGUI.JalvazoGUIAction.UP) || (actionToTake == JalvazoGUI.JalvazoGUIAction.DOWN))
        {
            for (int i = 0; i < this.rows.Length; i++)
            {
                if (this.rows[i].buttons[this.cursorX] != null)
                {
                    for (int k = 0; k < this.rows.Length; k++)
                    {
                        if ((this.rows[k].buttons[this.cursorX] != null) && !object.ReferenceEquals(this.rows[i].buttons[this.cursorX], this.rows[k].buttons[this.cursorX]))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        for (int j = 0; j < this.rows[0].buttons.Length; j++)
        {
            if (this.rows[this.cursorY].buttons[j] != null)
            {
                for (int m = 0; m < this.rows[0].buttons.Length; m++)
                {
                    if ((this.rows[this.cursorY].buttons[m] != null) && !object.ReferenceEquals(this.rows[this.cursorY].buttons[j], this.rows[this.cursorY].buttons[m]))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    public UIButton GetCurrentButton()
    {
        return null;
    }

    /// <summary>
    /// Moves the cursor to the first button whose state is OVER, scanning rows and then columns; if
    /// none is OVER, the cursor stays put.
    /// </summary>
    public void UpdateCurrentOver()
    {
        for (int i = 0; i < this.rows.Length; i++)
        {
            for (int j = 0; j < this.rows[i].buttons.Length; j++)
            {
                if (this.rows[i].buttons[j] && (this.rows[i].buttons[j].controlState == UIButton.CONTROL_STATE.OVER))
                {
                    this.cursorX = j;
                    this.cursorY = i;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Resets to NORMAL every button whose object name lacks HIGHLIGHT, then marks the cursor's
    /// button. HIGHLIGHT buttons never get a control state here. Instead, components on this
    /// GameObject receive AltButtonOver with the button, or AltButtonOff when an ordinary button is
    /// selected. DontRequireReceiver lets a screen with no such component ignore both messages.
    /// </summary>
    public void SetOverToCursor()
    {
        if (this.rows.Length > 0)
        {
            for (int i = 0; i < this.rows.Length; i++)
            {
                for (int j = 0; j < this.rows[i].buttons.Length; j++)
                {
                    if (this.rows[i].buttons[j] && !this.rows[i].buttons[j].gameObject.name.Contains("HIGHLIGHT"))
                    {
                        this.rows[i].buttons[j].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    }
                }
            }
            if (this.rows[this.cursorY].buttons[this.cursorX] != null)
            {
                if (!this.rows[this.cursorY].buttons[this.cursorX].gameObject.name.Contains("HIGHLIGHT"))
                {
                    this.rows[this.cursorY].buttons[this.cursorX].SetControlState(UIButton.CONTROL_STATE.OVER);
                    base.SendMessage("AltButtonOff", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    base.SendMessage("AltButtonOver", this.rows[this.cursorY].buttons[this.cursorX], SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Toggles the enabled flag of each button component and leaves the objects active.
    /// </summary>
    public void SetEnabled(bool isEnabled)
    {
        for (int i = 0; i < this.rows.Length; i++)
        {
            for (int j = 0; j < this.rows[i].buttons.Length; j++)
            {
                if (this.rows[i].buttons[j])
                {
                    this.rows[i].buttons[j].enabled = isEnabled;
                }
            }
        }
    }

    /// <summary>
    /// Activates or deactivates the object tree of each button and returns the cursor to its
    /// defaults, so a reopened screen starts at the default cell.
    /// </summary>
    public void SetActive(bool isActive)
    {
        for (int i = 0; i < this.rows.Length; i++)
        {
            for (int j = 0; j < this.rows[i].buttons.Length; j++)
            {
                if (this.rows[i].buttons[j])
                {
                    this.rows[i].buttons[j].gameObject.SetActiveRecursively(isActive);
                }
            }
        }
        this.cursorX = this.defaultCursorX;
        this.cursorY = this.defaultCursorY;
    }

    /// <summary>
    /// Wrapping each row in a serializable class lets the grid be edited as nested arrays, which
    /// Unity does not serialize as jagged arrays directly.
    /// </summary>
    [Serializable]
    public class JalvazoGUIRow
    {
        public UIButton[] buttons;
    }
}
