/*
 * Shows health as a fill fraction on image i: value over total, e.g. 30 of 50 fills it to 0.6.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStats : MonoBehaviour
{
	[SerializeField]
	Image[] healthStats;
	public void DisplayHealthStats(float healthValue, float healthTotal, int i)
	{
		healthValue /= healthTotal;
		healthStats[i].fillAmount = healthValue;
	}
}
