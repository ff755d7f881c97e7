/*
 * Holds name and description labels and an icon object, with no behavior.
 */
using UnityEngine;

public class LeaderboardDisplay : MonoBehaviour
{
    public SpriteText _Name;
    public SpriteText _Description;

    public GameObject _IconObject;
}
