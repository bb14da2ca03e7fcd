/*
 * Chains areas into a path: each Connect call places an area so that it overlaps a corner of the
 * previously connected area by a random amount, then picks a corner of the new area for the next
 * call. The chosen location and its point persist between calls, so areas must be passed in the
 * order they are to be chained; the first call, with location NONE, puts the area at (1,1).
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AreaConnector
{
    [SerializeField]
    private int minimumIntersection;

    [SerializeField]
    private int maximumIntersection;

    private Location connectionLocation;

    private Point connectionPoint;

    public AreaConnector()
    {
        this.connectionLocation = Location.NONE;
    }

    public AreaConnector(int minimum_intersection, int maximum_intersection)
        : this()
    {
        this.minimumIntersection = minimum_intersection;
        this.maximumIntersection = maximum_intersection;
    }

    public void Connect(ref Area area)
    {
        // Int Random.Range excludes the top, so each overlap is minimumIntersection up to
        // maximumIntersection - 1.
        int intersectionX = UnityEngine.Random.Range(minimumIntersection, maximumIntersection);
        int intersectionY = UnityEngine.Random.Range(minimumIntersection, maximumIntersection);

        switch (connectionLocation)
        {
            // The new area goes up-left of the stored corner, reaching intersection tiles past it.
            // Each parity step forces odd coordinates and moves the area toward the previous one,
            // never away: connectionPoint (10,10), width 5 and intersectionX 2 give X=7, already
            // odd; intersectionX 3 gives 8, raised to 9.
            case Location.TOP_LEFT:
                area.X = connectionPoint.x - area.Width + intersectionX;
                area.Y = connectionPoint.y - area.Height + intersectionY;
                area.X += (area.X % 2 != 0 ? 0 : 1);
                area.Y += (area.Y % 2 != 0 ? 0 : 1);
                break;

            case Location.TOP_RIGHT:
                area.X = connectionPoint.x - intersectionX;
                area.Y = connectionPoint.y - area.Height + intersectionY;
                area.X -= (area.X % 2 != 0 ? 0 : 1);
                area.Y += (area.Y % 2 != 0 ? 0 : 1);
                break;

            case Location.BOTTOM_RIGHT:
                area.X = connectionPoint.x - intersectionX;
                area.Y = connectionPoint.y - intersectionY;
                area.X -= (area.X % 2 != 0 ? 0 : 1);
                area.Y -= (area.Y % 2 != 0 ? 0 : 1);
                break;

            case Location.BOTTOM_LEFT:
                area.X = connectionPoint.x - area.Width + intersectionX;
                area.Y = connectionPoint.y - intersectionY;
                area.X += (area.X % 2 != 0 ? 0 : 1);
                area.Y -= (area.Y % 2 != 0 ? 0 : 1);
                break;

            // Starting at 1 keeps PopulateRoom's wall ring at X-1 and Y-1 inside the tile array.
            case Location.NONE:
                area.X = 1;
                area.Y = 1;
                break;
        }

        // The location must be picked first, because the next point is read from the corner that
        // location names on the area just placed.
        GenerateNextConnectionLocation();
        GenerateNextConnectionPoint(ref area);
    }

    /// <summary>
    /// Sets the connection <see cref="Point" /> of this <see cref="AreaConnector" /> to the corner of the area given by the current connection <see cref="Location" />
    /// </summary>
    /// <param name="area">Area that was just connected</param>
    private void GenerateNextConnectionPoint(ref Area area)
    {
        switch (connectionLocation)
        {
            case Location.TOP_LEFT:
                connectionPoint.x = area.X;
                connectionPoint.y = area.Y;
                break;

            case Location.TOP_RIGHT:
                connectionPoint.x = area.X + area.Width - 1;
                connectionPoint.y = area.Y;
                break;

            case Location.BOTTOM_RIGHT:
                connectionPoint.x = area.X + area.Width - 1;
                connectionPoint.y = area.Y + area.Height - 1;
                break;

            case Location.BOTTOM_LEFT:
                connectionPoint.x = area.X;
                connectionPoint.y = area.Y + area.Height - 1;
                break;

            // Not reached after a Connect call, since GenerateNextConnectionLocation only picks
            // one of the four corners.
            default:
                connectionPoint.x = 0;
                connectionPoint.y = 0;
                break;
        }
    }

    /// <summary>
    /// Generates a random <see cref="Location" /> for an <see cref="AreaConnector" /> based on the <see cref="Location" /> on which the area was connected to this time
    /// </summary>
    private void GenerateNextConnectionLocation()
    {
        List<Location> availableLocations = new List<Location>();
        availableLocations.Add(Location.TOP_LEFT);
        availableLocations.Add(Location.TOP_RIGHT);
        availableLocations.Add(Location.BOTTOM_RIGHT);
        availableLocations.Add(Location.BOTTOM_LEFT);

        // The corner opposite the one just used points back over the previous area, so it is
        // dropped; after NONE all four remain, otherwise one of three is drawn.
        switch (connectionLocation)
        {
            case Location.TOP_LEFT:
                availableLocations.Remove(Location.BOTTOM_RIGHT);
                break;

            case Location.TOP_RIGHT:
                availableLocations.Remove(Location.BOTTOM_LEFT);
                break;

            case Location.BOTTOM_RIGHT:
                availableLocations.Remove(Location.TOP_LEFT);
                break;

            case Location.BOTTOM_LEFT:
                availableLocations.Remove(Location.TOP_RIGHT);
                break;
        }

        this.connectionLocation = availableLocations[UnityEngine.Random.Range(0, availableLocations.Count)];
    }
}
