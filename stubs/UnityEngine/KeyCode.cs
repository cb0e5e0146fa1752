// Stand-in for Unity's UnityEngine.KeyCode: the keys the game reads, with Unity's values.
namespace UnityEngine;

public enum KeyCode
{
    None = 0,
    Return = 13,
    Escape = 27,
    C = 99,
    D = 100,
    I = 105,
    R = 114,
    UpArrow = 273,
    DownArrow = 274,
    RightArrow = 275,
    LeftArrow = 276
}
