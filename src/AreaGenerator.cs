/*
 * Produces a set number of randomly sized rooms: Initialize resets the count, HasNext reports
 * whether more remain, and each GenerateArea call makes one area at the origin, optionally with a
 * nested shop.
 */
using UnityEngine;
using System;

[Serializable]
public class AreaGenerator
{
    [SerializeField]
    private int amountToGenerate;

    [SerializeField]
    private int minimumWidth;

    [SerializeField]
    private int maximumWidth;

    [SerializeField]
    private int minimumHeight;

    [SerializeField]
    private int maximumHeight;

    [SerializeField]
    private bool containsShop;

    private int generatedAmount;

    public AreaGenerator()
    { }

    public AreaGenerator(int amount, int width, int height)
    {
        AmountToGenerate = amount;
        minimumWidth = maximumWidth = width;
        minimumHeight = maximumHeight = height;
    }

    public AreaGenerator(int amount, int minimum_width, int minimum_height, int maximum_width, int maximum_height)
    {
        AmountToGenerate = amount;
        minimumWidth = minimum_width;
        minimumHeight = minimum_height;
        maximumWidth = maximum_width;
        maximumHeight = maximum_height;
    }

    public int AmountToGenerate
    {
        get { return amountToGenerate; }

        private set { amountToGenerate = value; }
    }

    public bool ContainsShop
    {
        get
        { 
            return containsShop;
        }
        set
        {
            containsShop = value;
        }
    }

	public void Initialize()
	{
        this.generatedAmount = 0;
	}

    public bool HasNext()
    {
        return generatedAmount < AmountToGenerate;
    }

    public Area GenerateArea()
    {
        Area result;

        // Sizes are odd and at least 3: a roll of 4 gives 7, a roll of 1 gives 1, raised to 3. The
        // roll excludes the maximum unless it equals the minimum.
        int width = Mathf.Max(UnityEngine.Random.Range(minimumWidth, maximumWidth) * 2 - 1, 3);
        int height = Mathf.Max(UnityEngine.Random.Range(minimumHeight, maximumHeight) * 2 - 1, 3);

        result = new Area(width, height);

        if (ContainsShop)
        {
            // Compared only against the shop's own 7 by 5; on failure the area is returned without
            // a shop.
            if (width < 7 || height < 5)
            {
                Debug.Log("Area to small to be able to contain shop!");
            }
            else
            {
                // Shop sits 5 tiles right and down of the room's corner; PopulateRoom adds the
                // room's position to these relative values.
                result.Shop = new Area(5, 5, 7, 5);
            }
        }

        generatedAmount++;

        return result;
    }
}
