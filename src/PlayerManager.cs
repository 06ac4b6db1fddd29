/*
 * Keeps one live player per PlayerType in a static dictionary and mirrors the Human_1 entry into
 * Player.Instance on spawn and on removal. SpawnReplacement finds the old player's type, spawns
 * the new player under it so its dictionary entry is overwritten, and carries over the old
 * velocity before raising OnPlayerReplaced.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns and removes the players. The Human_1 player is Player.Instance.
/// </summary>
public static class PlayerManager
{
    public enum PlayerType
    {
        Human_1
    }

    public delegate void PlayerReplacedDelegate(Player oldPlayer, Player newPlayer);
    public static PlayerReplacedDelegate OnPlayerReplaced;

    private static Dictionary<PlayerType, Player> s_players = new Dictionary<PlayerType, Player>();

    public static Player Spawn(Player prefab, Vector3 position, Quaternion rotation, PlayerType type)
    {
        Player player = Object.Instantiate(prefab, position, rotation) as Player;
        s_players[type] = player;
        if (type == PlayerType.Human_1)
            Player.Instance = player;
        return player;
    }

    /// <summary>
    /// Spawns prefab in oldPlayer's place, moving on with its velocity. Removing oldPlayer is the
    /// caller's part.
    /// </summary>
    public static Player SpawnReplacement(Player oldPlayer, Player prefab, Vector3 position, Quaternion rotation)
    {
        // Falls back to Human_1 when oldPlayer is not in the dictionary, for example one never
        // spawned through Spawn.
        PlayerType type = PlayerType.Human_1;
        foreach (KeyValuePair<PlayerType, Player> pair in s_players)
        {
            if (pair.Value == oldPlayer)
                type = pair.Key;
        }

        Player player = Spawn(prefab, position, rotation, type);
        // Set before OnPlayerReplaced fires, so listeners already see the new player moving.
        player.Collider.velocity = oldPlayer.Collider.velocity;

        if (OnPlayerReplaced != null)
            OnPlayerReplaced(oldPlayer, player);
        return player;
    }

    public static void RemovePlayer(PlayerType type)
    {
        Player player;
        if (s_players.TryGetValue(type, out player))
        {
            // The entry may hold an already destroyed object, so only a live one is despawned; the
            // entry is removed either way.
            if (player)
                Pool.Despawn(player.gameObject);
            s_players.Remove(type);
        }

        if (type == PlayerType.Human_1)
            Player.Instance = null;
    }
}
