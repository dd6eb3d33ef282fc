/*
 * Three static fields shared process-wide: a floor number, an indoor flag and a collider list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerFloorManager : MonoBehaviour
{
    public static int playerFloorNum;
    public static bool playerIsIndoor;
    public static List<Collider> goCollider = new List<Collider>();
}
