/*
 * Holds cheat code strings; accepting a code deactivates this game object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheatCodeObject : MonoBehaviour
{


    public List<string> myCheatCodes=new List<string>();

    public void CheatCodeAccepted()
    {
        gameObject.SetActive(false);
    }
}
