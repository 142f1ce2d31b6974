/*
 * Component that tags a game object with a DaoJuType value.
 */
using UnityEngine;

public class DaoJu : MonoBehaviour
{
    public DaoJuType daojutype;
}
