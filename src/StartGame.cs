/*
 * At runtime start-up, after the first scene loads, instantiates the GameManager and SoundManager
 * prefabs from Resources.
 */
using UnityEngine;

public class StartGame
{
    [RuntimeInitializeOnLoadMethod]
    static void OnRuntimeMethodLoad()
    {
        GameObject.Instantiate(Resources.Load<GameObject>("Manager/GameManager"));
        GameObject.Instantiate(Resources.Load<GameObject>("Manager/SoundManager"));
    }

}
