/*
 * Unity asset with a single integer selection value and no logic of its own.
 */
using UnityEngine;

public class GameBase : ScriptableObject
{
    public int choose;
}
