/*
 * Shows one portrait per player slot. Start fills the first eight UIElements with hero textures
 * for ids 1 to 8, and each frame a portrait is visible only while its player is IDLE.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    private const int MAX_PLAYERS = 8;

    public GameObject[] UIElements;

    private List<RawImage> _UIElements = new List<RawImage>();

    private void Start()
    {
        for (int i = 0; i < MAX_PLAYERS; ++i)
        {
            // UIElements needs at least eight entries, each with a RawImage.
            GameObject gameObject = UIElements[i];
            _UIElements.Add(gameObject.GetComponent<RawImage>());
            gameObject.GetComponent<RawImage>().texture = HeroDistributor.getInstance().getHeroTextureWithID(i + 1);
        }
    }

    private void Update()
    {
        for (int i = 0; i < MAX_PLAYERS; ++i)
        {
            // Each id from 1 to 8 must belong to a registered Player, because the result is
            // dereferenced without a null check.
            Player player = Player.getPlayerById(i + 1);

            if (player.getState() == HeroState.IDLE)
            {
                this._UIElements[i].enabled = true;
            }
            else
            {
                this._UIElements[i].enabled = false;
            }
        }
    }
}
