/*
 * Receives the AltButtonOver and AltButtonOff messages that the sibling screen's SetOverToCursor
 * sends, and tints button materials in their place.
 */
using System;
using UnityEngine;

/// <summary>
/// Colours the HIGHLIGHT level buttons, which JalvazoGUIScreen leaves to this receiver.
/// </summary>
public class JalvazoLevelSelectScreen : MonoBehaviour
{
    private JalvazoGUIScreen levelSelect;

    /// <summary>
    /// SendMessage only reaches this GameObject, so the screen whose rows are tinted is the one on
    /// the same object.
    /// </summary>
    private void Awake()
    {
        this.levelSelect = base.GetComponent<JalvazoGUIScreen>();
    }

    public void AltButtonOver(UIButton button)
    {
        foreach (JalvazoGUIScreen.JalvazoGUIRow row in this.levelSelect.rows)
        {
            foreach (UIButton rowButton in row.buttons)
            {
                // The selected button turns grey whatever its name, and every other HIGHLIGHT
                // button drops back to the dark resting tint.
                if (rowButton == button)
                {
                    rowButton.renderer.material.color = Color.grey;
                }
                else if (rowButton && rowButton.name.Contains("HIGHLIGHT"))
                {
                    rowButton.renderer.material.color = new Color(0.15f, 0.15f, 0.15f, 1f);
                }
            }
        }
    }

    public void AltButtonOff()
    {
        foreach (JalvazoGUIScreen.JalvazoGUIRow row in this.levelSelect.rows)
        {
            foreach (UIButton button in row.buttons)
            {
                if (button && button.name.Contains("HIGHLIGHT"))
                {
                    button.renderer.material.color = new Color(0.15f, 0.15f, 0.15f, 1f);
                }
            }
        }
    }
}
