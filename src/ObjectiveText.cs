/*
 * Typewriter display for one objective line. Characters are revealed at characterInterval seconds
 * each, then the text moves and shrinks, fades out and destroys itself. Update drives the reveal,
 * and iTween callbacks (ChangeTextSize, TextMoved, FadeText, TextFaded) step it through the later
 * stages in that order.
 */
using UnityEngine;

public class ObjectiveText : MonoBehaviour
{
	public TextMesh textMesh;

	public string toPrint;

	public float characterInterval;

	private int currentCharacter;

	private float lastPrintTime = -1f;

	/// <summary>
	/// Time owed by the previous frame's last character, subtracted from the next frame's budget.
	/// </summary>
	private float lastFrameRemainder;

	private bool finishedPrinting;

	private bool doneFirstItween;

	private bool textMoved;

	private void Start()
	{
		toPrint = ObjectiveManager.currentObjective;
		base.audio.Play();
	}

	private void Update()
	{
		// Each character costs characterInterval. With interval 0.05 and deltaTime 0.12,
		// characters print at budgets 0.12, 0.07 and 0.02, the loop stops at -0.03, and 0.03 is
		// carried into the next frame.
		float timeLeft = Time.deltaTime - lastFrameRemainder;
		if (currentCharacter >= toPrint.Length)
		{
			finishedPrinting = true;
		}
		while (timeLeft >= 0f && currentCharacter < toPrint.Length)
		{
			// Spaces and newlines are skipped at no time cost, so only visible characters use up
			// the interval.
			while (toPrint[currentCharacter] == ' ' || toPrint[currentCharacter] == '\n')
			{
				currentCharacter++;
				if (currentCharacter >= toPrint.Length)
				{
					break;
				}
			}
			textMesh.text = toPrint.Substring(0, currentCharacter + 1);
			currentCharacter++;
			if (currentCharacter >= toPrint.Length)
			{
				break;
			}
			timeLeft -= characterInterval;
		}
		lastFrameRemainder = 0f - timeLeft;
		// finishedPrinting is set at the top of the frame after the last character, so this runs
		// once, one frame after printing ends.
		if (finishedPrinting && !doneFirstItween)
		{
			base.audio.Stop();
			// After a 2-second delay, the text moves over 2 seconds to x = half of
			// pseudoHorizontalRes minus 190 (cast to int), y = 220, while ChangeTextSize shrinks
			// it.
			iTween.MoveTo(base.gameObject, iTween.Hash("position", new Vector3((int)(MultiResUIHandler.pseudoHorizontalRes / 2f - 190f), 220f, 0f), "time", 2, "delay", 2, "easetype", iTween.EaseType.linear));
			iTween.ValueTo(base.gameObject, iTween.Hash("from", 0, "to", 1, "time", 2, "delay", 2, "easetype", iTween.EaseType.linear, "onupdatetarget", base.gameObject, "onupdate", "ChangeTextSize", "oncompletetarget", base.gameObject, "oncomplete", "TextMoved"));
			doneFirstItween = true;
		}
		// Set by the TextMoved callback. The flag is cleared at once so the fade tween starts only
		// once.
		if (textMoved)
		{
			iTween.ValueTo(base.gameObject, iTween.Hash("from", 1, "to", 0, "delay", 3, "time", 3, "onupdatetarget", base.gameObject, "onupdate", "FadeText", "oncompletetarget", base.gameObject, "oncomplete", "TextFaded"));
			textMoved = false;
		}
	}

	public void ChangeTextSize(float size)
	{
		// Tween value 0 gives character size 6 and value 1 gives size 3.
		textMesh.characterSize = Mathf.Lerp(6f, 3f, size);
	}

	public void TextMoved()
	{
		textMoved = true;
	}

	public void FadeText(float amount)
	{
		// Only the alpha changes. The RGB stays a fixed colour for the whole fade.
		base.renderer.material.color = new Color(0.6549f, 0.502f, 0.0078f, amount);
	}

	public void TextFaded()
	{
		Object.Destroy(base.gameObject);
	}
}
