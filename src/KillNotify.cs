/*
 * Colors one kill-feed row with rich-text tags. The killer's team decides which of the two team
 * color fields goes on which name, and the local player's name always gets myColor. Names are
 * matched against the local NickName as plain strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillNotify : MonoBehaviour
{
	public Text txt_killerName;
	public Text txt_killedName;

	string myColor = "<color=#FFC100BB>";
	string blueColor =  "<color=#FF0000BB>";
	string redColor = "<color=#00BEFFBB>";

    public void SetNotify(KillingNotifications.KillNotification notify)
	{
		// Any team value other than "Red Force" takes the else branch, which swaps the two team
		// colors.
		if(notify.killerTeam == "Red Force")
		{
			// Killer checks come first. If the local player is both killer and victim, only the
			// killer name gets myColor.
			if(notify.killerName == PhotonNetwork.player.NickName)
			{
				txt_killerName.text = myColor + notify.killerName  + "</color>";

				txt_killedName.text = blueColor + notify.deathPlayer + "</color>";

			}
			else if(notify.deathPlayer == PhotonNetwork.player.NickName)
			{
				txt_killerName.text = redColor + notify.killerName  + "</color>";

				txt_killedName.text = myColor + notify.deathPlayer + "</color>";
			}
			else
			{
				txt_killerName.text = redColor + notify.killerName  + "</color>";

				txt_killedName.text = blueColor + notify.deathPlayer + "</color>";

		
			}
		}
		else
		{
			if(notify.killerName == PhotonNetwork.player.NickName)
			{
				txt_killerName.text = myColor + notify.killerName  + "</color>";

				txt_killedName.text = redColor + notify.deathPlayer + "</color>";
			}
			else if(notify.deathPlayer == PhotonNetwork.player.NickName)
			{
				txt_killerName.text = blueColor  + notify.killerName  + "</color>";

				txt_killedName.text = myColor + notify.deathPlayer + "</color>";
			}
			else
			{
				txt_killerName.text = blueColor + notify.killerName  + "</color>";

				txt_killedName.text = redColor + notify.deathPlayer + "</color>";


			}
		}

}
}
