/*
 * One scoreboard row. SetScores fills the texts and rank sprite, and SetMyColor highlights the
 * local player's row.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPrefab : MonoBehaviour 
{
	public Text txt_playerName;
	public Text txt_killCount;
	public Text txt_deathCount;
	public Text txt_pingCount;
	public Image img_rankImage;

	public Color myColor;

	public void SetScores(string playerName, int kills, int deaths,int _pings, Sprite rankSprite)
	{
		txt_playerName.text = playerName;
		txt_killCount.text = kills.ToString();
		txt_deathCount.text = deaths.ToString();
		txt_pingCount.text = _pings.ToString();
		img_rankImage.sprite = rankSprite;
	}

	/// <summary>
	/// Recolors only the four texts. The rank image keeps its color.
	/// </summary>
	public void SetMyColor()
	{
		txt_playerName.color = myColor;
		txt_killCount.color = myColor;
		txt_deathCount.color = myColor;
		txt_pingCount.color = myColor;
	}
}
