/*
 * Names five player states: Failed, Relode, Evade, Shoot and Choose.
 */
using UnityEngine;

 

public enum PlayerState
{
Failed , Relode , Evade , Shoot , Choose 
}
