/*
 * A Troops subclass with its own static Instance, set by the first Awake; any later copy only logs
 * an error.
 */
using UnityEngine;

public class MockTroops : Troops
{
    public static MockTroops Instance { get; set; }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...");
        }
    }

    void Start()
    {
    }
}
