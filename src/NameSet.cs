using System;

/// <summary>
/// The five characters' names in one language; RefScript holds an English and an Arabic set.
/// </summary>
[Serializable]
public class NameSet
{
    public string Tommy, Inna, Bob, Lily, Professor;
}
