/*
 * Raises the in-game highscore alert when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class HighscoreTrackMarker : MonoBehaviour {

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            GameManager.Instance.ShowInGameHighscoreAlert();
        }
    }
}
