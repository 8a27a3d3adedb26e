/*
 * Shows one lobby slot. UpdatePlayerCard writes the player's name and colours the background green
 * when ready, white otherwise. DisablePlayerCard greys out an empty slot with a waiting label.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class LobbyPlayerCard : MonoBehaviour
{
   [SerializeField] private GameObject playerBackground;
   [SerializeField] private GameObject playerNameText;

   public void UpdatePlayerCard(PlayerData playerData)
    {
       // Appending "" turns a null name into an empty string.
       playerNameText.GetComponent<Text>().text = playerData.playerName + "";
       if (playerData.isReady == true)
        {
        playerBackground.GetComponent<Image>().color = Color.green;
        } else
        {
            playerBackground.GetComponent<Image>().color = Color.white;
        }    
    }

    public void DisablePlayerCard()
    {
        playerNameText.GetComponent<Text>().text = "Waiting..";
        playerBackground.GetComponent<Image>().color = Color.gray;
    }
}
