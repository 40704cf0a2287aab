/*
 * Hit strength, which Unit maps to knockback force, and the kind of element a hit carries.
 */
using UnityEngine;

public enum HitIntensity { Weak, Normal, Strong, Super };
public enum HitType { Normal, Fire, Electricity };
