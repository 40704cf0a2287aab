/*
 * Provides shared attack machinery for hero and projectile components: a named cooldown table that
 * Update ticks down every frame, virtual attack entry points that subclasses override, and
 * targeting queries. ConeRaycast and CircleRaycast fan a series of rays around the up axis from a
 * point slightly above the object and collect the distinct objects hit. When piercing, they move
 * each hit object to the ignore-raycast layer until the sweep ends. GetTarget and GetTargets
 * sphere-cast along the orientation given to setOrientation. Subclasses check IsOnCooldown before
 * acting and call StartCooldown to block repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class Attack : MonoBehaviour
{
    /// <summary>
    /// World direction the attacks aim along. Vector3.zero means unset, so the cone and circle
    /// sweeps fall back to the object's forward, while the sphere casts use it as given.
    /// </summary>
    protected Vector3 _orientation = Vector3.zero;

    /// <summary>
    /// Remaining seconds per named cooldown. Entries are never removed; once expired they keep
    /// going negative, which IsOnCooldown treats the same as an absent name.
    /// </summary>
    private Dictionary<string, float> _cooldownDictionary = new Dictionary<string, float>();

    /// <summary>
    /// Unity calls the most derived Update, so a subclass that declares its own must call this one
    /// or its cooldowns never expire.
    /// </summary>
    protected void Update()
    {
        ReduceCooldown(Time.deltaTime);
    }

    /// <summary>
    /// An existing cooldown is reset to the full duration rather than added to. A duration of zero
    /// or less leaves the name usable at once.
    /// </summary>
    protected void StartCooldown(string name, float duration)
    {
        if (_cooldownDictionary.ContainsKey(name))
        {
            _cooldownDictionary[name] = duration;
        }
        else
        {
            _cooldownDictionary.Add(name, duration);
        }
    }

    /// <summary>
    /// A missing name and an entry at or below zero both count as ready, so the first use of any
    /// name is never blocked.
    /// </summary>
    protected bool IsOnCooldown(string name)
    {
        if (!_cooldownDictionary.ContainsKey(name))
        {
            return false;
        }
        if (_cooldownDictionary[name] <= 0)
        {
            return false;
        }
        return true;
    }

    protected void ReduceCooldown(float deltaTime)
    {
        // Iterating a copy is needed because assigning through the indexer while enumerating the
        // same Dictionary invalidates its enumerator and throws.
        Dictionary<string, float> temp = new Dictionary<string, float>(_cooldownDictionary);
        foreach (KeyValuePair<string, float> entry in temp)
        {
            _cooldownDictionary[entry.Key] = entry.Value - deltaTime;
        }
    }

    public virtual bool DefaultAttack()
    {
        Log.Bridator("Base default attack used");
        return false;
    }

    public virtual bool UltimateAttackMedium()
    {
        Log.Bridator("Base ultimate attack medium used");
        return false;
    }

    public virtual bool UltimateAttackSuper()
    {
        Log.Bridator("Base ultimate attack super used");
        return false;
    }

    /// <summary>
    /// Casts 24 rays starting 36 degrees left of forward and stepping 3 degrees right, so without
    /// piercing they span -36 to +33 degrees. Each distinct object is returned once, in the order
    /// it was first hit.
    /// </summary>
    public GameObject[] ConeRaycast(float range, bool piercing = false)
    {
        Quaternion rotationL = Quaternion.AngleAxis(-36, transform.up);
        Quaternion rotationR = Quaternion.AngleAxis(3, transform.up);// Stagger hoek tussen raycasts IMPORTANT
        RaycastHit hit;
        Quaternion coneDirection = transform.rotation * rotationL; //Set the direction of the ray to the leftmost position
        Vector3 direction = coneDirection * Vector3.forward;
                                                              // Pas De orientatie van de richting aan
        if (_orientation != Vector3.zero)
        {
            // A set orientation, a world direction, replaces forward and is turned only by the
            // cone's starting angle.
            direction = rotationL * _orientation;
        }
        Vector3 origin = transform.position + 0.4f * transform.up;


        List<OldLayer> oldLayerList = new List<OldLayer>();
        List<GameObject> gameObjectList = new List<GameObject>();


        for (int i = 0; i < 24; ++i)
        {
            Debug.DrawLine(origin, origin + direction.normalized * range, Color.magenta, 0.05f);

            //Als iets wordt geraakt
            if (Physics.Raycast(origin, direction, out hit, range))
            {
                // A repeated hit just advances the angle, so an object wide enough to catch
                // several rays is listed once.
                if (gameObjectList.Contains(hit.transform.gameObject))
                {
                    direction = rotationR * direction;
                }
                else
                {
                    gameObjectList.Add(hit.transform.gameObject);
                    if (piercing)
                    {
                        OldLayer oldLayer = new OldLayer();
                        oldLayer.gameObject = hit.transform.gameObject;
                        oldLayer.layer = oldLayer.gameObject.layer;
                        oldLayerList.Add(oldLayer);
                        // Layer 2 lets the next ray, cast along the same unrotated direction, pass
                        // through this object and reach what lies behind it. That repeat still
                        // uses up one of the 24 iterations, so each pierced object shortens the
                        // sweep by one 3-degree step.
                        oldLayer.gameObject.layer = 2; // Ignore raycast layer
                        continue;
                    }
                    direction = rotationR * direction;
                }
            }
            else
            {
                // And rotate it for the currentCarve
                direction = rotationR * direction;
            }
        }
        // Reset layer
        foreach (OldLayer oldLayer in oldLayerList)
        {
            // Layers are restored only after all rays are cast, so pierced objects stay unhittable
            // for the whole sweep.
            oldLayer.gameObject.layer = oldLayer.layer;
        }
        return gameObjectList.ToArray();
    }

    /// <summary>
    /// Same sweep as ConeRaycast, with 80 rays at 5-degree steps starting from -60 degrees. That is
    /// 400 degrees in total, so the last rays pass over angles already covered, and the list check
    /// drops the repeats.
    /// </summary>
    public GameObject[] CircleRaycast(float range, bool piercing = false)
    {
        Quaternion rotationL = Quaternion.AngleAxis(-60, transform.up);
        Quaternion rotationR = Quaternion.AngleAxis(5, transform.up);// Stagger hoek tussen raycasts IMPORTANT
        RaycastHit hit;
        Quaternion coneDirection = transform.rotation * rotationL; //Set the direction of the ray to the leftmost position
        Vector3 direction = coneDirection * Vector3.forward;
                                                             // Pas De orientatie van de richting aan
        if (_orientation != Vector3.zero)
        {
            // Here a set orientation is multiplied by coneDirection, which includes the object's
            // own rotation as well as the starting angle.
            direction = coneDirection * _orientation;
        }
        Vector3 origin = transform.position + 0.4f * transform.up;


        List<OldLayer> oldLayerList = new List<OldLayer>();
        List<GameObject> gameObjectList = new List<GameObject>();


        for (int i = 0; i < 80; ++i)
        {
            Debug.DrawLine(origin, origin + direction.normalized * range, Color.magenta, 0.05f);

            //Als iets wordt geraakt
            if (Physics.Raycast(origin, direction, out hit, range))
            {
                if (gameObjectList.Contains(hit.transform.gameObject))
                {
                    direction = rotationR * direction;
                }
                else
                {
                    gameObjectList.Add(hit.transform.gameObject);
                    if (piercing)
                    {
                        OldLayer oldLayer = new OldLayer();
                        oldLayer.gameObject = hit.transform.gameObject;
                        oldLayer.layer = oldLayer.gameObject.layer;
                        oldLayerList.Add(oldLayer);
                        oldLayer.gameObject.layer = 2; // Ignore raycast layer
                        continue;
                    }
                    direction = rotationR * direction;
                }
            }
            else
            {
                // And rotate it for the currentCarve
                direction = rotationR * direction;
            }
        }
        // Reset layer
        foreach (OldLayer oldLayer in oldLayerList)
        {
            oldLayer.gameObject.layer = oldLayer.layer;
        }
        return gameObjectList.ToArray();
    }

    /// <summary>
    /// Returns the object with the smallest hit.distance along the sweep, or null when nothing is
    /// hit.
    /// </summary>
    public GameObject GetTarget(float sphereRadius, float sphereDistance)
    {
        // This ray, starting one radius behind the object, feeds only the debug drawing; the
        // actual cast starts at transform.position.
        Ray rayOrigin = new Ray(transform.position - sphereRadius * _orientation, _orientation);
        RaycastHit[] hits = Physics.SphereCastAll(transform.position, sphereRadius, _orientation, sphereDistance);
        DebugDraw.DrawSphere(transform, rayOrigin, sphereRadius, sphereDistance, 2);
        if (hits.Length > 0)
        {
            GameObject gameObject = null;
            float minDist = float.MaxValue;
            foreach (RaycastHit hit in hits)
            {
                // The first hit is taken unconditionally, and later hits replace it only when
                // strictly closer, so ties keep the earlier entry.
                if (gameObject == null)
                {
                    gameObject = hit.transform.gameObject;
                    minDist = hit.distance;
                }
                else
                {
                    if (hit.distance < minDist)
                    {
                        gameObject = hit.transform.gameObject;
                        minDist = hit.distance;
                    }
                }
            }
            return gameObject;
        }
        return null;
    }

    /// <summary>
    /// Returns the objects of all hits in the cast's order, or an empty array rather than null when
    /// nothing is hit.
    /// </summary>
    public GameObject[] GetTargets(float sphereRadius, float sphereDistance)
    {
        Ray rayOrigin = new Ray(transform.position - sphereRadius * _orientation, _orientation);
        RaycastHit[] hits = Physics.SphereCastAll(transform.position, sphereRadius, _orientation, sphereDistance);
        DebugDraw.DrawSphere(transform, rayOrigin, sphereRadius, sphereDistance, 2);
        if (hits.Length > 0)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (RaycastHit hit in hits)
            {
                list.Add(hit.transform.gameObject);
            }
            return list.ToArray();
        }
        return new GameObject[0];
    }

    public void setOrientation(Vector3 orientation)
    {
        this._orientation = orientation;
    }

    //Custom function
    protected Hit GetHitObject()
    {
        // The Hit carries only this object's position; damage, intensity and type keep the Hit
        // class defaults.
        return new Hit(
            this.gameObject.transform.position
        );
    }

    /// <summary>
    /// Pairs a pierced object with the layer it had before the sweep, so that layer can be put
    /// back.
    /// </summary>
    private struct OldLayer
    {
        public GameObject gameObject;
        public int layer;
    }
}
