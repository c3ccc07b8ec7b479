/*
 * Runs an A* search whose per-search bookkeeping is kept on the nodes themselves. Each node's Cost
 * holds the cost of its last step and Parent holds its predecessor; G adds these up along the
 * Parent chain, and the open priority queue orders nodes by that sum plus the caller's heuristic.
 * Find expands the cheapest queued node until it dequeues the goal or the queue runs empty.
 * ClearMetaData then writes the Parent chain into the path and zeroes every node the search
 * touched, so the next search starts from nodes with zero Cost and no Parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Priority_Queue;

public class AStarImproved<T> where T : FastPriorityQueueNode, IAStarNode<T>
{
    public delegate float CostHeuristic(T start, T end);
    /// <summary>
    /// Fills the supplied buffer with the walkable neighbours of a node for the given actor flag
    /// and returns how many slots it wrote.
    /// </summary>
    public delegate int FindNeighbours(T node, T[] neighbours, eActorFlag flag);
    /// <summary>
    /// The open set has a fixed capacity of 500 nodes, and it is emptied at the end of every Find
    /// that reaches a return inside the loop.
    /// </summary>
    private FastPriorityQueue<T> _openQueue = new FastPriorityQueue<T>(500);
    private HashSet<T> _closedSet = new HashSet<T>();
    /// <summary>
    /// A shared buffer that each FindNeighbours call overwrites, so a neighbour function must write
    /// no more than 12 nodes.
    /// </summary>
    private T[] _neighbours = new T[12];
    private FindNeighbours _neighbourFunc;
    private CostHeuristic H;
    private int _neighboursIndex;

    public AStarImproved(FindNeighbours neighbourFunc, CostHeuristic costFunc)
    {
        _neighbourFunc = neighbourFunc;
        H = costFunc;
    }

    /// <summary>
    /// Returns true with the path left untouched when start equals goal. Otherwise, on success, it
    /// appends the goal first and the start last onto whatever the list already holds.
    /// </summary>
    public bool Find(T start, T goal, List<T> path, eActorFlag actorFlag)
    {
        if (start == goal)
        {
            Debug.Log("You're already there");
            return true;
        }

        _closedSet.Clear();
        var current = start;
        float tentative_gscore = 0;
        bool tentative_score_is_better = false;
        bool in_open_queue = false;
        bool in_closed_set = false;

        while (current != goal)
        {
            _closedSet.Add(current);

            // The return value bounds the loop below, so only slots 0 to count-1 of the buffer are
            // read.
            _neighboursIndex = _neighbourFunc(current, _neighbours, actorFlag);

            for (int i = 0; i < _neighboursIndex; i++)
            {
                var n = _neighbours[i];
                // MoveCost is always 10, so when current lies two steps from start (G = 20) each
                // neighbour scores 30 here.
                tentative_gscore = G(current) + MoveCost(current, n);

                // A node this search has not touched has Cost 0 and no Parent, so G(n) is 0 and
                // this is false; such a node is instead enqueued by the block below.
                tentative_score_is_better = tentative_gscore < G(n);
                in_open_queue = _openQueue.Contains(n);
                in_closed_set = _closedSet.Contains(n);
                // A cheaper route to a node that is already queued or closed clears the node, so
                // the block below re-enqueues it with the new Parent and priority.
                if (tentative_score_is_better && in_open_queue)
                {
                    _openQueue.Remove(n);
                    in_open_queue = false;    
                    ClearNode(n);
                }

                if (tentative_score_is_better && in_closed_set)
                {
                    _closedSet.Remove(n);
                    in_closed_set = false;
                    ClearNode(n);
                }
                
                // A new node's Cost is its step's cost, which G sums along the Parent chain; its
                // path score plus heuristic is the queue priority.
                if(!in_open_queue && !in_closed_set)
                {
                    n.Cost = MoveCost(current, n);
                    _openQueue.Enqueue(n, tentative_gscore + H(n, goal));
                    n.Parent = current;
                }
            }

            // An empty queue after expansion means the goal cannot be reached from start.
            if (_openQueue.Count <= 0)
            {
                ClearMetaData(path, current, _openQueue, _closedSet);
                return false;
            }
            
            current = _openQueue.Dequeue();
            if (current == goal)
            { 
                ClearMetaData(path, current, _openQueue, _closedSet);
                return true;
            }
        }
        return false;
    }

    private static void ClearMetaData(List<T> path, T current, FastPriorityQueue<T> open, HashSet<T> closed)
    {
        {
            // Reads next before ClearNode, because ClearNode wipes the Parent link the walk needs.
            T c = current;
            while (c != null)
            {
                path.Add(c);
                var next = c.Parent;
                ClearNode(c);
                c = next;
            }
        }
        foreach (T node in open)
        {
            ClearNode(node);
        }
        open.Clear();
        foreach (T node in closed)
        {
            ClearNode(node);
        }
        closed.Clear();
    }
    private void pp(T current, T n, float cost, float enqueue_cost)
    {
        AStarNode c = current as AStarNode;
        if (c.x != 24 || c.y != 20)
            return;
        AStarNode next = n as AStarNode;
        U.Printf("Considering x{0}y{1} cost {2} enqueue_cost{3}", next.x, next.y, cost, enqueue_cost);
    }

    /// <summary>
    /// Every touched node must be reset like this, because G trusts whatever Parent chain a node
    /// carries.
    /// </summary>
    private static void ClearNode(T n)
    {
        n.Parent = null;
        n.Cost = 0;
    }

    private float MoveCost(T node, T n)
    {
        // Every step has the same cost of 10, so H has to estimate in the same units (10 per step)
        // to keep queue priorities comparable.
        return 1 * 10f;
    }
    
    
    /// <summary>
    /// Walks from the node back to start, so each call costs time in proportion to the path length;
    /// in the example above it gives 10 + 10 = 20.
    /// </summary>
    private float G(T node)
    {
        float g = 0;
        while (node != null)
        {
            g += node.Cost;
            node = node.Parent;
        }
        return g;
    }
}
