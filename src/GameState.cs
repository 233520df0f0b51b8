using System;

/// <summary>
/// Enum defining all possible game states.
/// </summary>
public enum GameState
{
    /// <summary>
    /// Explicit values let new states be appended without renumbering. None is 0, the default when
    /// no state is set.
    /// </summary>
    None = 0,
    Intro = 1,
    TitleScreen = 2,
    Store = 3,
    CharacterSelect = 4,
    Gameplay = 5,
    Pause = 6,
    GameOver = 7,
    LevelUp = 8,
    EndOfRun = 9,
    Debug = 10,
    Capture = 11,
    Menu = 12,
    StoreEnd = 13,
    CharacterSelectEnd = 14,
    Equip = 15,
    PhotoMode = 16
}
