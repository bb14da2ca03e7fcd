namespace Utility.Helpers
{
    public static class ArrayHelper
    {

	    /// <summary>
	    /// Initialize the array and set all values to the given default value.
	    /// </summary>
	    /// <returns>The array.</returns>
	    /// <param name="length">Length of the new array.</param>
	    /// <param name="default_value">Default value.</param>
	    /// <typeparam name="T">Type argument of the values of the array.</typeparam>
	    public static T[] InitializeArray<T>(int length, T default_value)
	    {
		    // A length of zero yields an empty array. A negative length throws.
		    T[] array = new T[length];

		    for (int i = 0; i < length; i++)
		    {
			    // For reference types every slot holds the same instance, so changing one
			    // element's object changes them all.
			    array [i] = default_value;
		    }

		    return array;
	    }

	    /// <summary>
	    /// Sets all values in the array to the given default value.
	    /// </summary>
	    /// <param name="array">Array.</param>
	    /// <param name="default_value">Default value.</param>
	    /// <typeparam name="T">Type argument of the values of the array.</typeparam>
	    public static void ReinitializeArray<T>(T[] array, T default_value)
	    {
		    // A null array throws here. The existing array is overwritten in place rather than
		    // replaced.
		    for (int i = 0; i < array.Length; i++)
		    {
			    array [i] = default_value;
		    }
	    }
    }
}
