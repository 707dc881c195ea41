/*
 * Serializable data for a held item: placement transform, radius, damage range and a prof value.
 */
using System;
using UnityEngine;
[Serializable]
public class HandItem : Item
{
    public Vector3 position;
    public Vector3 rotation, scale;
    public float radius;

    public int minDamage;
    public int maxDamage;
    public int prof;
}
