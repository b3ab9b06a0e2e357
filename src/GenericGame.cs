/*
 * Base class for game modes: it holds the manager and the player, and GameManager calls its empty
 * virtual hooks through the run.
 */
using UnityEngine;

public class GenericGame {
    protected GameManager gm;
    protected Player player;

    public GenericGame(GameManager gm, Player player) {
        this.gm = gm;
        this.player = player;
    }

    public virtual void PrepareGame() {}
    public virtual void StartGame() {}
    public virtual void OnUpdate() {}
    public virtual void DestroyGame() {}
    public virtual void GameOver(float finalDistance) {}
}
