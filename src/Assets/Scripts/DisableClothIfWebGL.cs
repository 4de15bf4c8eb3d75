/*
 * Empty component class; attaching it adds no fields or behaviour.
 */
using UnityEngine;

public class DisableClothIfWebGL : MonoBehaviour
{
}
