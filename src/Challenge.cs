/*
 * Defines a Challenge asset, made from the editor's asset menu, holding a name, a claim button and
 * hit counters.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "New Challenge", menuName = "Challenge")]

public class Challenge : ScriptableObject
{
    public string challengeName;

    public Button claimedBtn;

    public int totalToHit;
    public int totalHits;

}
