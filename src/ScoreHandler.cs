/*
 * Keeps score statistics updated by each setScore call: the all-time best, the last score, today's
 * best and a running average.
 */
using System.Security.Cryptography;
using UnityEngine;
using System;

[System.Serializable]
public class ScoreHandler : MonoBehaviour {

	public int bestScore;
	public int previousScore;

	public int todayBestScore;
	public int averageScore;
	public int scoresAmount;
	public string date;
	public DateTime lastDate;

	public void setScore(int score)
	{
		if(score > bestScore)
			bestScore = score;

		previousScore = score;


		if(lastDate < DateTime.Now)
		{
			lastDate = DateTime.Today.AddHours(24);
			todayBestScore = score;
			date = lastDate.ToString("yyyy-MM-dd HH:mm:ss,fff",System.Globalization.CultureInfo.InvariantCulture);
		}
		else
		{
			if(score > todayBestScore)
			{
				todayBestScore = score;
			}
		}

		// Integer division truncates the average, so an average of 10 over 2 scores plus a new 13
		// gives (20 + 13) / 3 = 11.
		averageScore = (averageScore * scoresAmount + score)/(scoresAmount + 1);
		scoresAmount += 1;
	}
}
