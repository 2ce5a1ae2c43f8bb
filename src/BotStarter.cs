/*
 * Starts bot mode: Awake sets the game mode to bot, then creates m_botCount child objects named
 * Bot_0, Bot_1 and so on, each with a BotStateManager.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class BotStarter : MonoBehaviour
{
    [SerializeField]
    private int m_botCount = 1;

    [SerializeField]
    private List<BotStateManager> m_botStateManagerList = new List<BotStateManager>();

    void Awake()
    {
        StateManager.GameMode = eGameMode.E_GAME_MODE_BOT;

        for (int i = 0; i < m_botCount; ++i)
        {
            GameObject botObject = new GameObject();
            botObject.name = "Bot_" + i;
            botObject.transform.parent = transform;

            // AddComponent runs the manager's Awake at once, so each bot's states exist before the
            // next bot is made.
            BotStateManager botState = botObject.AddComponent<BotStateManager>();
            m_botStateManagerList.Add(botState);
        }
    }
}
