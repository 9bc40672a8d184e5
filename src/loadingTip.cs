/*
 * Rotates loading tips: LoadScreen broadcasts UpdateTooltip at intervals and each call shows the
 * next tip, wrapping to the first. With three tips the order is 0, 1, 2, 0, and tips must hold at
 * least one entry.
 */
using UnityEngine;

public class LoadingTip : MonoBehaviour
{
	public TextMesh me;

	public string[] tips;

	private int currentTip;

	private int maxTip;

	private void Start()
	{
		me.text = tips[0];
		maxTip = tips.Length - 1;
	}

	public void UpdateTooltip()
	{
		currentTip++;
		if (currentTip > maxTip)
		{
			currentTip = 0;
		}
		me.text = tips[currentTip];
	}
}
