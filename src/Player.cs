/*
 * Represents one player slot. On Start it instantiates the hero prefab that HeroDistributor gives
 * for its id, parents it, wires a keyboard or gamepad controller to the hero's unit and attack,
 * and keeps the hero hidden. Timers driven from Update move the slot between IDLE and ACTIVE after
 * one second of entry or exit. A two-second knockout disables the player before restoring full
 * health, and a static list filled in Awake lets other code look players up by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    private GameObject _object;
    private HeroUnit _hero;
    private Attack _attack;
    private GamepadController _controller;

    // Static Properties
    private static List<Player> _playerList;

    public int id = 1;
    public bool usekeyboard = false;
    public Transform startPosition;

    /// <summary>
    /// All three timers use -1 for stopped; the entry and exit timers count up and the knockout
    /// timer counts down.
    /// </summary>
    private float _entryTimer = -1;
    private float _exitTimer = -1;
    private float _knockOuttimer = -1;

    public bool isDisabled = false;

    private HeroState _state;

    private void Awake()
    {
        _registerPlayer(this);
    }

    private static void _registerPlayer(Player player)
    {
        if (Player._playerList == null)
        {
            Player._playerList = new List<Player>();
        }

        Player._playerList.Add(player);
    }

    /// <summary>
    /// Linear search returning the first player with the id, or null when none matches.
    /// </summary>
    public static Player getPlayerById(int id)
    {
        for (int i = 0; i < Player._playerList.Count; ++i)
        {
            if (Player._playerList[i].id == id)
            {
                return Player._playerList[i];
            }
        }

        return null;
    }
    // Use this for initialization
    void Start()
    {
        createHero();
        this._state = HeroState.IDLE;
    }

    // Update is called once per frame
    void Update()
    {
        updateEntryTimer();
        updateExitTimer();
        updateKnockoutTimer();
    }

    private void createHero()
    {
        GameObject heroObject = HeroDistributor.getInstance().getHeroObjectWithID(this.id);

        _object = Instantiate(
                heroObject,
                Vector3.zero,
                Quaternion.identity
            ) as GameObject;

        _object.transform.name = "Hero " + id;
        _object.transform.parent = this.gameObject.transform;

        _hero = _object.GetComponent<HeroUnit>();
        _attack = _object.GetComponent<Attack>();
        _hero.setPlayer(this);

        if (usekeyboard)
        {
            // This is assignable to the GamepadController field, so KeyboardController derives
            // from it.
            _controller = gameObject.AddComponent<KeyboardController>();
        }
        else
        {
            _controller = gameObject.AddComponent<GamepadController>();
        }

        _controller.controllerId = this.id;
        _controller.player = this;
        _controller.setUnit(_hero);
        _controller.setAttack(_attack);

        // The hero stays inactive until spawnHero, so each player starts IDLE with no visible
        // hero.
        _object.SetActive(false);
    }

    public void spawnHero()
    {
        _object.SetActive(true);

        _object.transform.position = this.startPosition.position;

        this._state = HeroState.ACTIVE;
    }

    public void removeHero()
    {
        _object.SetActive(false);

        this._state = HeroState.IDLE;
    }

    // -- Entry timer

    public void updateEntryTimer()
    {
        if (this._entryTimer >= 0)
        {
            this._entryTimer += Time.deltaTime;

            // One second after startEntryTimer, the hero appears at startPosition and the state
            // becomes ACTIVE.
            if (this._entryTimer >= 1f)
            {
                this.spawnHero();
                this._entryTimer = -1;
            }
        }
    }

    public void startEntryTimer()
    {
        // Only an idle player can begin entering; a call in any other state leaves the timer off.
        if (_state != HeroState.IDLE)
            return;
        this._entryTimer = 0f;
    }

    public void stopEntryTimer()
    {
        this._entryTimer = -1;
    }

    // --- Exit timer

    public void updateExitTimer()
    {
        if (this._exitTimer >= 0)
        {
            this._exitTimer += Time.deltaTime;

            if (this._exitTimer >= 1f)
            {
                this.removeHero();
                this._exitTimer = -1;
            }
        }
    }

    public void startExitTimer()
    {
        // Only an active player can begin leaving.
        if (this._state != HeroState.ACTIVE)
            return;
        this._exitTimer = 0f;
    }

    public void stopExitTimer()
    {
        this._exitTimer = -1;
    }

    // --- Status

    public void setState(HeroState state)
    {
        this._state = state;
    }

    public HeroState getState()
    {
        return this._state;
    }

    public void updateKnockoutTimer()
    {
        // Strictly greater than zero, so both the -1 stopped value and an expired timer skip this
        // block.
        if (this._knockOuttimer > 0)
        {
            this._knockOuttimer -= Time.deltaTime;

            if (this._knockOuttimer <= 0)
            {
                this.isDisabled = false;
                // Recovery refills the hero to its maximum health.
                _hero.setHealth(_hero.getMaxHealth());
            }
        }
    }

    public void knockOut()
    {
        // Ignored while already knocked out, so repeated knockouts cannot extend the two seconds.
        if (this.isDisabled)
        {
            return;
        }

        this.isDisabled = true;
        this._knockOuttimer = 2f;
    }
}
