using UnityEngine;

/// <summary>
/// Hands the heroes of Resources/Heroes to player ids in turn: id 1 gets the first hero, id 2 the
/// second, and after the last hero the turn starts over.
/// </summary>
public class HeroDistributor
{
    private static HeroDistributor _instance;

    private string[] _heroNames = { "MeleeHero", "BridatorHero", "RodeoHero" };

    public static HeroDistributor getInstance()
    {
        if (_instance == null)
        {
            _instance = new HeroDistributor();
        }

        return _instance;
    }

    public GameObject getHeroObjectWithID(int id)
    {
        return Resources.Load("Heroes/" + getHeroName(id)) as GameObject;
    }

    public Texture getHeroTextureWithID(int id)
    {
        return Resources.Load("Heroes/" + getHeroName(id) + "Portrait") as Texture;
    }

    private string getHeroName(int id)
    {
        return _heroNames[(id - 1) % _heroNames.Length];
    }
}
