/*
 * An EffectModule with the base behaviour: reset does nothing and removal destroys the object.
 */
using UnityEngine;

public class FreePlacementEffect : EffectModule
{

}
