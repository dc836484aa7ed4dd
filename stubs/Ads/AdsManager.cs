// Stand-in for the outside ad service: it shows nothing and only remembers what was asked for.
using System.Collections.Generic;
using UnityEngine;

public enum Location { MissionEnd }

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;

    /// <summary>The ads asked for, in order.</summary>
    public readonly List<Location> requested = new List<Location>();

    void Awake()
    {
        Instance = this;
    }

    public void ShowAds(Location location)
    {
        requested.Add(location);
    }
}
