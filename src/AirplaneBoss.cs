/*
 * Drives the airplane boss as a looping state machine that Update steps once per frame through
 * StateChange, with _currentAction as the state index and _elapsedTime and _counter as timers
 * shared across states. Two corner passes fly between random corners dropping time bombs, and a
 * straight pass drops carpet bombs. A rest stop then flies to a random resting node, waits, and
 * drifts on until the index passes 10 and the default case starts over. Node lists are read once
 * in Start from a scene object named AirplaneNodes, which must exist by then.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class AirplaneBoss : Enemy {

    private int _currentAction = 0;
    private Transform _currentNode;
    private Transform[] _cornerNodes;
    private Transform[] _restingNodes;
    private Transform _node1, _node2;
    private float _elapsedTime;
    /// <summary>
    /// Counts attacks fired in the current pass; the next one fires once _elapsedTime passes the
    /// interval times this count.
    /// </summary>
    private int _counter;

    // Use this for initialization
    private void Start ()
    {
        setUnit(gameObject.GetComponent<EnemyUnit>());
        setAttack(gameObject.GetComponent<AirplaneAttack>());
        GameObject nodeHolder = GameObject.Find("AirplaneNodes");
        ParseCornerNodes(nodeHolder);
        ParseRestingNodes(nodeHolder);
	}


    private void ParseRestingNodes(GameObject holder)
    {
        // GetComponentsInChildren returns the holder's own Transform first, so it is removed to
        // leave only the nodes beneath it. With no such nodes the array is empty, and the random
        // pick then throws.
        Transform restingNodeHolder = holder.transform.FindChild("RestingNodes");
        _restingNodes = restingNodeHolder.transform.GetComponentsInChildren<Transform>();
        List<Transform> list = new List<Transform>(_restingNodes);
        list.RemoveAt(0);
        _restingNodes = list.ToArray();
    }

    private void ParseCornerNodes(GameObject holder)
    {
        Transform cornerNodeHolder = holder.transform.FindChild("CornerNodes");
        _cornerNodes = cornerNodeHolder.transform.GetComponentsInChildren<Transform>();
        List<Transform> list = new List<Transform>(_cornerNodes);
        list.RemoveAt(0);
        _cornerNodes = list.ToArray();
    }
	
	// Update is called once per frame
	private void Update ()
    {
        StateChange();
    }

    private void StateChange()
    {
        if (_currentNode != null)
        {
            RotateToTarget(_currentNode);
        }
        switch(_currentAction)
        {
            #region Corner movement #1
            // Picks two different corners whenever more than one exists; the pass runs from the
            // first toward the second.
            case 0:
                _node1 = GetRandomCornerNode(null);
                _node2 = GetRandomCornerNode(_node1);
                _currentAction++;
                break;
            case 1:
                // Places the plane behind the first corner, facing the second, and zeroes the
                // timer so CornerMovement counts from the start of the pass.
                PrepareTravel(_node1, _node2);
                _elapsedTime = 0;
                _currentAction++;
                break;
            case 2:
                CornerMovement();
                break;
            #endregion Corner movement #1
            #region Corner movement #2
            case 3:
                _node1 = GetRandomCornerNode(null);
                _node2 = GetRandomCornerNode(_node1);
                PrepareTravel(_node1, _node2);
                _currentAction++;
                break;
            case 4:
                CornerMovement();
                break;
            #endregion Corner movement #2
            #region Straight drop
            case 5:
                _node1 = GetRandomCornerNode(null);
                _node2 = GetRandomCornerNode(_node1);
                PrepareTravel(_node1, _node2);
                _currentAction++;
                break;
            case 6:
                // Flies straight for 8 seconds, dropping a carpet bomb on the first frame (elapsed
                // above 0 with _counter 0), then after 0.5, 1.0 and so on. That gives seventeen
                // when frames are short, the last on the frame that ends the pass. At most one
                // bomb fires per frame, so a long frame delays later bombs rather than firing them
                // together.
                _elapsedTime += Time.deltaTime;
                MoveForward();
                if(_elapsedTime > 0.5f * _counter)
                {
                    _attack.UltimateAttackMedium();
                    _counter++;
                }
                if (_elapsedTime > 8)
                {
                    _counter = 0;
                    _elapsedTime = 0;
                    _currentAction++;
                }
                break;
            #endregion Straight drop
            #region Rest stop
            case 7:
                _node1 = GetRandomRestingNode();
                PrepareTravel(_node1);
                _currentAction++;
                break;
            case 8:
                MoveForward(true);
                // MoveForward keeps the heading PrepareTravel aimed at the node, and half-speed
                // flight ends once within 1 unit of it.
                if(Vector3.Distance(_node1.position, transform.position) < 1)
                {
                    _currentAction++;
                }
                break;
            case 9:
                // Hovers for 5 seconds, then drifts forward at half speed for another 5 before the
                // default case restarts the cycle.
                _elapsedTime += Time.deltaTime;
                if (_elapsedTime > 5)
                {
                    _elapsedTime = 0;
                    _currentAction++;
                }
                break;
            case 10:
                _elapsedTime += Time.deltaTime;
                MoveForward(true);
                if (_elapsedTime > 5)
                {
                    _elapsedTime = 0;
                    _currentAction++;
                }
                break;
            #endregion Rest stop
            default:
                _currentAction = 0;
                break;
        }
    }

    private void PrepareTravel(Transform node)
    {
        // Vector3.left is (-1, 0, 0), so subtracting 25 of it puts the plane 25 units along +x
        // from the node, and the rotation then faces the node. A node at (0, 0, 10) gives a start
        // of (25, 0, 10) and a heading along -x.
        transform.position = node.position - Vector3.left * 25;
        transform.rotation = Quaternion.LookRotation(node.position - transform.position);
    }

    private void MoveForward(bool halfSpeed = false)
    {
        Vector3 step = moveSpeed * transform.forward * Time.deltaTime;
        if (halfSpeed)
            step *= 0.5f;
        transform.position += step;
    }

    private void CornerMovement()
    {
        _elapsedTime += Time.deltaTime;
        MoveForward();
        // Drops time bombs at elapsed times above 0, 1.7, 3.4, 5.1 and 6.8 seconds, five over the
        // 8-second pass when frames are short, then resets the shared timers and advances the
        // state.
        if(_elapsedTime > 1.7f * _counter)
        {
            _attack.DefaultAttack();
            _counter++;
        }
        if (_elapsedTime > 8)
        {
            _counter = 0;
            _elapsedTime = 0;
            _currentAction++;
        }
    }

    private void PrepareTravel(Transform node1, Transform node2)
    {
        // Because the direction is normalized, the start sits 3 units back from node1 on the line
        // toward node2, whatever the distance between the corners.
        Vector3 direction = node2.position - node1.position;
        direction.Normalize();
        transform.position = node1.position - direction * 3;
        transform.rotation = Quaternion.LookRotation(direction);
    }

    private Transform GetRandomRestingNode()
    {
        // Random.Range's int form leaves out its maximum, so the index stays below Length.
        int index = Random.Range(0, _restingNodes.Length);
        return _restingNodes[index];
    }

    private Transform GetRandomCornerNode(Transform node)
    {
        // Rerolls recursively until the pick differs from node. With a single corner, that corner
        // is returned even if it equals node. Passing null takes the first pick as is.
        int index = Random.Range(0, _cornerNodes.Length);
        if (_cornerNodes[index] == node && _cornerNodes.Length > 1)
            return GetRandomCornerNode(node);
        return _cornerNodes[index];
    }

    private bool RotateToTarget(Transform target)
    {
        // Turns by at most rotateSpeed radians per second and returns true when the rotation did
        // not change, as when already facing the target.
        Quaternion orig = transform.rotation;
        Vector3 targetDir = target.transform.position - transform.position;
        float step = rotateSpeed * Time.deltaTime;
        Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
        transform.rotation = Quaternion.LookRotation(newDir);
        Quaternion desired = transform.rotation;
        if (orig == desired)
            return true;
        return false;
    }

    #region Private Methods
    private Transform FindClosestNode(Transform[] nodes)
    {
        // Returns the nearest node, the first one on ties, or null for an empty array.
        Transform closest = null;
        float distance = float.MaxValue;
        for (int i = 0; i < nodes.Length; i++)
        {
            if (i == 0)
            {
                closest = nodes[i];
                distance = Vector3.Distance(transform.position, nodes[0].position);
            } else {
                var dist = Vector3.Distance(transform.position, nodes[i].position);
                if (dist < distance)
                {
                    closest = nodes[i];
                    distance = dist;
                }
            }
        }
        return closest;
    }
    #endregion

    #region Attack Methods
    private void AttackBehaviour(GameObject player)
    {
        // Within 1 unit it attacks the player; otherwise it keeps closing in.
        float dist = GetDistanceTo(player);
        if (dist > 1)
            MoveToTarget(player);
        else 
            AttackTarget(player);
    }
    #endregion
}
