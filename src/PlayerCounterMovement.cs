using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The players' tokens on the board. A token walks box by box along boardPath (box 0 is the start
/// box) to the position the game server gave, standing on (a child of) each box in turn.
/// </summary>
public class PlayerCounterMovement : MonoBehaviour
{
    public static PlayerCounterMovement instance;

    public GameObject tokenPrefab;
    public Transform[] boardPath;
    public Material playerTokenMat;
    public float stepTime = 0.15f;

    public bool isMoving;
    public Dictionary<string, int> playerTokenPositions = new Dictionary<string, int>();
    public Dictionary<string, GameObject> playerTokens = new Dictionary<string, GameObject>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// One token for each player of the room, all on the start box; tokens of an earlier game go,
    /// with a move that game over cut short.
    /// </summary>
    public void CreateTokens()
    {
        isMoving = false;
        foreach (GameObject token in playerTokens.Values)
        {
            Destroy(token);
        }
        playerTokens.Clear();
        playerTokenPositions.Clear();
        foreach (KeyValuePair<string, PlayerInfo> player in GameManager.Instance.otherPlayers)
        {
            GameObject token = Instantiate(tokenPrefab);
            token.name = player.Key;
            token.transform.SetParent(boardPath[0], false);
            playerTokens.Add(player.Key, token);
            playerTokenPositions.Add(player.Key, 0);
        }
    }

    public void MoveToken(string userId, int steps, int finalPos)
    {
        StartCoroutine(Move(userId, steps, finalPos, true));
    }

    /// <summary>
    /// The token walks forward to finalPos; the card that sent it there is in cardDetail.
    /// </summary>
    public void AdvanceToMarketMax(int finalPos, string userId, Dictionary<byte, object> cardDetail)
    {
        SoundManager.instance.MarketMaxSound();
        int steps = (finalPos - playerTokenPositions[userId] + boardPath.Length) % boardPath.Length;
        StartCoroutine(Move(userId, steps, finalPos, false));
    }

    /// <summary>
    /// When the local player's token stops, GameManager is told whether it passed or landed on the
    /// start box, and whether this was the turn's own move.
    /// </summary>
    IEnumerator Move(string userId, int steps, int finalPos, bool ownMove)
    {
        isMoving = true;
        Transform token = playerTokens[userId].transform;
        int pos = playerTokenPositions[userId];
        bool passedStart = false;
        for (int i = 0; i < steps; i++)
        {
            pos = (pos + 1) % boardPath.Length;
            passedStart |= pos == 0;
            token.SetParent(boardPath[pos], false);
            playerTokenPositions[userId] = pos;
            SoundManager.instance.TokenMoveSound();
            yield return new WaitForSeconds(stepTime);
        }
        token.SetParent(boardPath[finalPos], false);
        playerTokenPositions[userId] = finalPos;
        isMoving = false;
        if (userId == GameManager.Instance.pinfo.UserID)
        {
            GameManager.Instance.LocalTokenMoved(passedStart, ownMove);
        }
    }
}
