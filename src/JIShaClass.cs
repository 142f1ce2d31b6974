/*
 * Plain data holder grouping two name strings with a float timer.
 */
using UnityEngine;

public class JIShaClass
{
    public string HandName;
    public string HeadName;
    public float timer;
}
