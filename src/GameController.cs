using UnityEngine;

/// <summary>
/// The level's state, read and set by the level's scripts: the game ends with GameOver or GameWin,
/// and MessageIndex says which end-of-game message applies.
/// </summary>
public class GameController : MonoBehaviour
{
    public bool GameOver;
    public bool GameWin;
    public int MessageIndex;
}
