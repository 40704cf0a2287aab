/*
 * Drives the submarine boss as a loop of states stepped each frame. It travels to a random node,
 * picks another, fires a torpedo and travels there, then picks another, drops a mine and travels
 * there, after which the default case restarts. Nodes are the descendants of a scene object named
 * SubmarineNodes, read in Start. _currentNode is both the travel goal and what the boss turns
 * toward each frame.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

public class SubmarineBoss : Enemy {

    private int _currentAction = 0;
    private Transform _currentNode;
    private Transform[] _nodes;

    // Use this for initialization
    private void Start () {
        setUnit(gameObject.GetComponent<EnemyUnit>());
        setAttack(gameObject.GetComponent<SubmarineAttack>());
        GameObject nodeHolder = GameObject.Find("SubmarineNodes");
        // GetComponentsInChildren returns the holder's own Transform first, so it is removed,
        // leaving only the nodes.
        _nodes = nodeHolder.transform.GetComponentsInChildren<Transform>();
        List<Transform> list = new List<Transform>(_nodes);
        list.RemoveAt(0);
        _nodes = list.ToArray();
	}

	// Update is called once per frame
	private void Update () {
        StateChange();
        Log.Bridator(_currentAction);
    }

    private void StateChange()
    {
        if (_currentNode != null)
        {
            // In travel states MoveToTarget also turns toward the node, so the boss turns twice
            // per frame there.
            RotateToTarget(_currentNode);
        }
        switch (_currentAction)
        {
            case 0:               
                _currentNode = GetRandomNode();
                _currentAction++;
                break;
            case 1:
                // States 1 and 4 only advance, spending one frame each.
                _currentAction++;
                break;
            case 2:
                MoveToTarget(_currentNode.gameObject);
                // Travel ends within 2 units of the node, so picking the node just reached ends
                // the next travel on its first check.
                if(Vector3.Distance(transform.position,_currentNode.position) < 2)
                {
                    _currentAction++;
                }
                break;

            case 3:
                _currentNode = GetRandomNode();
                _currentAction++;
                break;
            case 4:
                _currentAction++;
                break;
            case 5:
                _attack.UltimateAttackMedium();
                _currentAction++;
                break;
            case 6:
                MoveToTarget(_currentNode.gameObject);
                if (Vector3.Distance(transform.position, _currentNode.position) < 2)
                {
                    _currentAction++;
                }
                break;

            case 7:
                _currentNode = GetRandomNode();
                _currentAction++;
                break;
            case 8:
                _attack.DefaultAttack();
                _currentAction++;
                break;
            case 9:
                MoveToTarget(_currentNode.gameObject);
                if (Vector3.Distance(transform.position, _currentNode.position) < 2)
                {
                    _currentAction++;
                }
                break;
            default:
                _currentAction = 0;
                break;
        }
    }

    private Transform GetRandomNode()
    {
        // Picks uniformly among all nodes, so the current node can come up again.
        Transform closest = FindClosestNode(_nodes);
        int index = UnityEngine.Random.Range(0, _nodes.Length);
        return _nodes[index];
    }
	
    private bool RotateToTarget(Transform target)
    {
        // Turns by at most rotateSpeed radians per second and returns true when the rotation did
        // not change.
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
        // Attacks the player within 1 unit and otherwise moves toward it.
        float dist = GetDistanceTo(player);
        if (dist > 1)
            MoveToTarget(player);
        else 
            AttackTarget(player);
    }
    #endregion
}
