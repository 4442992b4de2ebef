/*
 * An empty asset type that only adds a Golf Rush menu entry.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Golf Rush/GameManager")]
public class GameManagerO : ScriptableObject
{

}
