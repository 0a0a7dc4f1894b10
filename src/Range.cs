/*
 * Holds a float minimum and maximum; nothing checks their order.
 */
using UnityEngine;

public class Range 
{
    public float maxVal;

    public float minVal;
}
