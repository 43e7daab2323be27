/*
 * Defines collectible types, grouped by tens, and the Inspector pair that weights how often a
 * prefab spawns. Types are matched by exact value, so a group value never stands for its members.
 */
using UnityEngine;

public enum CollectibleType
{
    FruttaSecca = 0,
    Noce = 1,
    Castagna = 2,
    Arachide = 3,

    FruttaFresca = 10,
    Mela = 11,
    Pera = 12,
    Albicocca = 13,

    Bacche = 20,
    Fragola = 21,
    Ciliegia = 22,
    Mora = 23,

    OggettiSmarriti = 30,
    Cuffie = 31,
    Chiavi = 32,
    Monete = 33,

    FruttoDorato = 40,
    CastagnaDorata = 41,
    MelaDorata = 42,
    FragolaDorata = 43,
    ZallanorDorato = 44,
}

[System.Serializable]
public struct SpawnRate
{
    public GameObject collectible;
    /// <summary>
    /// Number of copies of the prefab added to the random list.
    /// </summary>
    public int spawnRate;
}
