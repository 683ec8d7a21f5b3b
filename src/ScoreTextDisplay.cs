/*
 * Shows and hides the score text with DOTween animations and hides it once the player's temporary
 * score passes a threshold. It can also fade the text out and back in on request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;

public class ScoreTextDisplay : MonoBehaviour
{
	public Text text;
	public static ScoreTextDisplay instance;
	float delay;
	int maxValue;
	int lastScore;
	bool waitForCondition;

	DOTweenAnimation textAnimation;

	void Awake()
	{
		instance = this;
		textAnimation = text.GetComponent<DOTweenAnimation>();
	}

	void Update ()
	{
		if(waitForCondition && text.gameObject.activeSelf)
		{
			if(PlayerController.tempScore > maxValue)
			{
				hideScore();
				waitForCondition = false;
			}
		}
	}

	/// <summary>
	/// The threshold is armed even when the text is already shown; with the default of -1, any
	/// tempScore of zero or more hides the text on the next Update.
	/// </summary>
	public void showScore(int _maxValue = -1)
	{
		delay = 0;
		waitForCondition = true;
		maxValue = _maxValue;

		if(text.gameObject.activeSelf)
			return;

		text.gameObject.SetActive(true);

		textAnimation.DOPlayById("moveIn");
	}

	public void hideScore()
	{
		textAnimation.DOComplete();
		textAnimation.DOPlayById("moveOut");
	}

	public void pointUP(int score)
	{
		text.text = score.ToString();
	}

	bool isHiding;
	public void hideTemporarily(bool _hide)
	{
		isHiding = _hide;
		if(_hide)
		{
			// A hide still running is stopped, so only one writes the alpha.
			StopAllCoroutines();
			StartCoroutine(hide());
		}
	}

	IEnumerator hide()
	{
		Color c = text.color;
		// Fades alpha from 1 toward 0 and stops early if the hide is cancelled, then waits until
		// hideTemporarily(false) and fades back to full alpha.
		for(float t = 1;t > 0 && isHiding;t-= Time.smoothDeltaTime)
		{
			c.a = t;
			text.color = c;
			yield return null;
		}

		while(isHiding)
			yield return null;

		for(float t = 0;t<1;t+= Time.smoothDeltaTime)
		{
			c.a = t;
			text.color = c;
			yield return null;
		}
		c.a = 1;
		text.color = c;
	}
}
