// Stand-in for the A* pathfinding package: there is no graph here, so a Seeker's path runs
// straight from start to end, delivered on the Seeker's next Update as the real one does.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Pathfinding
{
    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error;
    }

    public delegate void OnPathDelegate(Path p);
}

/// <summary>The package's Seeker lives in the global namespace.</summary>
public class Seeker : MonoBehaviour
{
    Path pending;
    OnPathDelegate callback;

    public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
    {
        pending = new Path { vectorPath = { start, end } };
        this.callback = callback;
        return pending;
    }

    void Update()
    {
        if (pending == null) return;
        var p = pending;
        pending = null;
        callback?.Invoke(p);
    }
}
