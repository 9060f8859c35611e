using System.Collections.Generic;
using UnityEngine;
using UniTwitchEngine;

/// <summary>
/// The chat sample's grid: viewers join as players on its tiles and move them about.
/// </summary>
public class PT_SampleGameplay : MonoBehaviour
{
    public static PT_SampleGameplay instance;

    public Color occupiedColor;
    public Color unoccupiedColor;
    public float playerSpeed;

    // The tiles row by row from the bottom, gridWidth to a row.
    public PT_GridItem[] gridItems;
    public int gridWidth;
    public PT_GridPlayer playerPrefab;

    private List<PT_GridPlayer> players = new List<PT_GridPlayer>();

    private void Awake()
    {
        instance = this;
    }

    private PT_GridPlayer FindPlayer(User user)
    {
        foreach (PT_GridPlayer player in players)
        {
            if (player.user.chatName == user.chatName)
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// A viewer not yet on the grid gets a player on the first free tile.
    /// </summary>
    public void PlayerJoin(User user)
    {
        if (FindPlayer(user) != null)
        {
            return;
        }
        foreach (PT_GridItem tile in gridItems)
        {
            if (!tile.occupied)
            {
                PT_GridPlayer player = Instantiate(playerPrefab, tile.transform.position, Quaternion.identity);
                player.user = user;
                player.usernameText.text = user.chatName;
                player.curTile = tile;
                tile.occupied = true;
                tile.SetState();
                players.Add(player);
                return;
            }
        }
    }

    /// <summary>
    /// Moves the viewer's player to the neighbouring tile that way, if it is on the grid and free.
    /// </summary>
    public void PlayerMove(User user, string direction)
    {
        PT_GridPlayer player = FindPlayer(user);
        if (player == null)
        {
            return;
        }
        int index = System.Array.IndexOf(gridItems, player.curTile);
        int next = -1;
        switch (direction)
        {
            case "left":
                if (index % gridWidth > 0) next = index - 1;
                break;
            case "right":
                if (index % gridWidth < gridWidth - 1) next = index + 1;
                break;
            case "up":
                next = index + gridWidth;
                break;
            case "down":
                next = index - gridWidth;
                break;
        }
        if (next < 0 || next >= gridItems.Length || gridItems[next].occupied)
        {
            return;
        }
        player.curTile.occupied = false;
        player.curTile.SetState();
        player.curTile = gridItems[next];
        player.curTile.occupied = true;
        player.curTile.SetState();
    }
}
