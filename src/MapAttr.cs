/*
 * Plain container for minimum and maximum width and height bounds.
 */
using UnityEngine;

public class MapAttr
{
    public float widthMin;
    public float widthMax;
    public float heightMin;
    public float heightMax;
}
