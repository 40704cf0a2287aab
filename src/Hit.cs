/*
 * Bundles one hit's origin, damage, intensity and type for a receiving Unit; only origin is set by
 * the constructor, and the rest keep their defaults.
 */
using UnityEngine;

//Custom class
public class Hit 
{
    public int damage = 1;
    public Vector3 origin;
    public HitIntensity hitIntensity = HitIntensity.Normal;
    public HitType hitType;

    public Hit(Vector3 origin)
    {
        this.origin = origin;
    }

    public override string ToString()
    {
        return string.Format("[Hit] damage = {0}, origin {1}, hitIntensity = {2}, hitType = {3}", damage, origin, hitIntensity, hitType);
    }
}
